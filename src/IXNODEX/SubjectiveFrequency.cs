/*
 * Maps frequency words onto a 0 to 100 scale; Unspecified is 0, below Never at 10.
 */
namespace IXNODEX {
    public enum SubjectiveFrequency {
        Unspecified,
        Never = 10,
        VerySeldom = 20,
        Seldom = 30,
        Average = 50,
        Frequent = 70,
        VeryFrequent = 80,
        Always = 100
    }
}
