// The wizard pages call the shared RAII guard and the add-in's control helpers by their bare names.
global using RAIIGuard = Elnerex.UI.RAIIGuard;
global using ControlsUtils = Elnerex.MmWordAddIn.UI.Util.ControlsUtils;
