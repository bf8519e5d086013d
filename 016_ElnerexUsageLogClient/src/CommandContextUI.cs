namespace Elnerex.UsageLog.Client
{
    /// <summary>
    /// This enum lists all the possible contexts that the command could have been invoked from
    /// </summary>
    public enum CommandContextUI
    {
        ///The command was invoked from the Application Context
        Application,

        ///The command was invoked from context menu
        ContextMenu,

        ///The command was invoked from ribbon application menu
        RibbonApplicationMenu,

        ///The command was invoked from a ribbon menu item
        RibbonMenu,

        ///The command was invoked from a ribbon panel item
        RibbonPanelMenu,

        ///The command was invoked from a ribbon button
        RibbonButton,

        ///The command was invoked from a ribbon launch button
        RibbonLaunchButton,

        ///The command was invoked from a ribbon gallery
        RibbonGallery,

        ///The command was invoked from a ribbon group launcher
        RibbonGroupLauncher,

        ///The command was invoked from a status bar button
        StatusBarButton,

        ///The command was invoked from status bar menu
        StatusBarMenu,

        ///The command was invoked from quick access toolbar
        QuickAccessToolBar,

        ///The command was invoked from keyboard shortcut
        KeyBoardShortCut,

        ///The command was invoked from Task Pane
        TaskPane,

        ///The command was invoked from Welcome screen
        WelcomeScreen,

        ///The command source is unknown                
        Unknown
    }
}
