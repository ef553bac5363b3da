// Stand-in for the framework's source-control tools: the source-control server is not here, so no
// profile is active and no file can be checked out.
namespace com.quavanex.alsavel.codegen.Infra.Tools
{
  public static class VSDDSTools
  {
    public static bool IsUnderAdeleProfile() { return false; }

    public static bool CheckoutFile(string iPath) { return false; }
  }
}
