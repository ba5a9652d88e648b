/*
 * Holds one app-wide string constant, SecurityCode.
 */
namespace ZENTETOR.APP.Common
{
    public class Global
    {
        public const string SecurityCode = "YOUR_SECURITY_CODE";
    }
}
