/*
 * Note kinds stored as char codes; Error is 0, Task is 'T' (84).
 */
namespace IXNODEX {          
    public enum NoteTypes {
        Error,      
        /// <summary>
        /// Default
        /// </summary>
        Undefined = 63,
        Information = 'I',
        Task = 'T',        
    }
}
