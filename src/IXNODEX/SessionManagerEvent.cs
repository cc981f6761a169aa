namespace IXNODEX{
    public delegate void SessionManagerEvent(ICoreSessionManager sessionManager);  // in global methods
}
