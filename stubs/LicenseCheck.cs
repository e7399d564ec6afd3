// A stand-in for the vendor's licence check, which is not part of this program. It refuses every
// user code, so this copy always runs as an evaluation copy.
namespace DebtManager
{
    public static class LicenseCheck
    {
        public static bool Accepts(string machineCode, string userCode)
        {
            return false;
        }
    }
}
