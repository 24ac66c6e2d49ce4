using System.Linq;
using System.Net.NetworkInformation;
using Microsoft.Win32;

namespace PRILALIO.SystemControl
{
    /// <summary>
    /// The state of this computer's network, which the main window checks at start.
    /// </summary>
    public static class NetworkUtilities
    {
        /// <summary>
        /// True when a network interface other than loopback is up.
        /// </summary>
        public static bool IsNetworkEnabled()
        {
            return NetworkInterface.GetAllNetworkInterfaces().Any(nif =>
                nif.OperationalStatus == OperationalStatus.Up && nif.NetworkInterfaceType != NetworkInterfaceType.Loopback);
        }

        /// <summary>
        /// True when Windows Firewall is on for a profile (its EnableFirewall policy value is 1).
        /// </summary>
        public static bool IsWindowsFirewallOn()
        {
            const string policy = @"SYSTEM\CurrentControlSet\Services\SharedAccess\Parameters\FirewallPolicy\";
            foreach (string profile in new[] { "DomainProfile", "StandardProfile", "PublicProfile" })
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(policy + profile))
                {
                    if (key != null && (key.GetValue("EnableFirewall") as int? ?? 0) == 1)
                        return true;
                }
            }
            return false;
        }
    }
}
