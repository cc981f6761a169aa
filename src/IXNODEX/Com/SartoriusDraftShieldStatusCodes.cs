namespace IXNODEX.Com
{
    /// <summary>
    /// Status codes for Sartorius Draft Shield (balance protective case) device.
    /// Most codes represent a combination of door states.
    /// </summary>
    public enum SartoriusDraftShieldStatusCodes
    {
        /// <summary>All doors are closed</summary>
        AllDoorsClosed = 0,
        /// <summary>Right door is open</summary>
        RightDoorOpen = 1,
        /// <summary>Left door is open</summary>
        LeftDoorOpen = 2,
        /// <summary>Upper door is open</summary>
        UpperDoorOpen = 3,
        /// <summary>Both left and right doors are open</summary>
        LeftAndRightDoorsOpen = 4,
        /// <summary>Both left and upper doors are open</summary>
        LeftAndUpperDoorsOpen = 5,
        /// <summary>Both right and upper doors are open</summary>
        RightAndUpperDoorsOpen = 6,
        /// <summary>All doors are open</summary>
        AllDoorsOpen = 7,
        /// <summary>System error state</summary>
        Error = 8,
        /// <summary>Some doors are open</summary>
        DoorsPartiallyOpen = 9
    }
}
