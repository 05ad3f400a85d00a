// Stand-in for the community SerializableSystemType helper: a serializable type name whose SystemType
// resolves it among the loaded assemblies.
using System;

[Serializable]
public class SerializableSystemType
{
	// A full or assembly-qualified type name, e.g. "NP_FacebookHandler".
	public string TypeName;

	public Type SystemType
	{
		get
		{
			if (string.IsNullOrEmpty(TypeName))
				return null;
			Type type = Type.GetType(TypeName);
			if (type != null)
				return type;
			foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				type = assembly.GetType(TypeName);
				if (type != null)
					return type;
			}
			return null;
		}
	}
}
