/*
 * Rebuilds a string by XOR-ing each character with the key, but only for callers in this assembly.
 */
using System.Text;
using System.Reflection;
internal class Module1
{

public static string DecodeString(string e, int n)
{
if (Assembly.GetExecutingAssembly().FullName == Assembly.GetCallingAssembly().FullName)
{
var s = new StringBuilder();
for (int i = 0; i < e.Length; i++)
{
s.Append((char)(e[i] ^ n));
}
return s.ToString();
}
// Callers from any other assembly get null.
return null;
}

}
