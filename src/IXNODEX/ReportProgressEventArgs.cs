/*
 * Event handler signature for progress reports, passing the sender and a ReportProgressEventArgs.
 */
namespace IXNODEX{
    public delegate void ReportProgressHandler(object sender, ReportProgressEventArgs args);    
}
