/*
 * Writes a copy of xsp4.exe whose references to the Mono.Security.Protocol.Tls types point at the
 * XspTls stand-in assembly instead of Mono.Security. Usage: mono retarget.exe IN OUT
 */
using Mono.Cecil;

public static class Retarget
{
    public static void Main(string[] args)
    {
        var module = ModuleDefinition.ReadModule(args[0]);
        var tls = new AssemblyNameReference("XspTls", new System.Version(0, 0, 0, 0));
        module.AssemblyReferences.Add(tls);
        foreach (var type in module.GetTypeReferences())
        {
            if (type.Namespace == "Mono.Security.Protocol.Tls")
            {
                type.Scope = tls;
            }
        }
        module.Write(args[1]);
    }
}
