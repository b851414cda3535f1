// Stands in for Boo's runtime: only what src/ calls.
using System.Reflection;

namespace Boo.Lang.Runtime;

public static class RuntimeServices
{
	public static void SetProperty(object target, string name, object value) =>
		target.GetType().InvokeMember(name, BindingFlags.SetField | BindingFlags.SetProperty, null, target, new[] { value });
}
