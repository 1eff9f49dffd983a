/* Stand-in for AutoCAD's DLL adui19.dll: the dock-bar minimum width the plug-in sets before it shows
   its palette. Its export ?AdUiSetDockBarMinWidth@@YA_NH@Z cannot be an ELF symbol name (the linker
   reads "@@" as a symbol version), so BELTENIA.dll.config maps that entry point to
   AdUiSetDockBarMinWidth with a <dllentry>. */

static int dock_bar_min_width;

/* AdUiSetDockBarMinWidth(width): records the new minimum width of dock bars; true when it is valid. */
int AdUiSetDockBarMinWidth(int width)
{
    if (width < 0)
    {
        return 0;
    }
    dock_bar_min_width = width;
    return 1;
}
