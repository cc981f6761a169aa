/*
 * Stand-in for Windows' dwmapi.dll (Desktop Window Manager) under Mono on Linux: the 011
 * ThemeManager sets the dark or light title bar with DwmSetWindowAttribute. There is no DWM here;
 * the call does nothing and reports S_OK (0), so ThemeManager's own code runs on. Built by the
 * program's csproj with gcc into libdwmapi.so beside the program, which the Mono dllmap in
 * App.config (beside this file) names for "DwmApi".
 */
int DwmSetWindowAttribute(void *hwnd, int attribute, const void *value, int size)
{
    (void)hwnd; (void)attribute; (void)value; (void)size;
    return 0;
}
