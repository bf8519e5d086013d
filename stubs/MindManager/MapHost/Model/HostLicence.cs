// Stands in for the host's licence state. The stand-in host answers every licence, trial, expiry,
// subscription and purchase question as expired / unpaid; only a test's own call may change it.
namespace Elnerex.MindManager.Host
{
    public static class HostLicence
    {
        public static bool ProductExpired { get; set; } = true;
        public static bool TrialExpired { get; set; } = true;
        /// <summary>How many licence questions the add-in has asked (a command it disables while asking is behind the check).</summary>
        public static int Questions { get; set; }
    }
}
