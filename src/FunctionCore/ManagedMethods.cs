/*
 * Static entry points: one shows an About box with the entry assembly's version, the other wraps a
 * registration lookup for ProductName in a RegistrationResult.
 */
using System.Reflection;
using System.Windows.Forms;

namespace FunctionCore
{
    public static class ManagedMethods
    {
        public static bool ShowAbout(string ProductName)
        {
            try
            {
                // Any exception from the version lookup or the dialog makes the method return
                // false.
                MessageBox.Show($"{ProductName}\nVersion {Assembly.GetEntryAssembly().GetName().Version}", $"About {ProductName}");
                return true;
            }
            catch { return false; }
        }

        public static RegistrationResult CheckForRegistration(bool ShowWizard, bool Silent, string ProductName)
        {
            return new RegistrationResult { pbCanContinue = Registration.IsRegistered(ProductName) };
        }
    }
}
