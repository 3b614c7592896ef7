/*
 * Shared values: the local TCP port the agent ping connects to, and a static RegistrationResult
 * slot.
 */
namespace FunctionCore
{
    public static class Constants
    {
        public const int AgentPort = 47950;
        public static RegistrationResult RegistrationData;
    }

    public class RegistrationResult
    {
        public bool pbCanContinue;
    }
}
