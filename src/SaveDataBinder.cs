using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// Set as the BinaryFormatter's Binder wherever a save file is read: only the types a save file holds
/// (SaveData and the collections in its fields) are built; any other type in the file is refused with a
/// SerializationException before it is made.
/// </summary>
public class SaveDataBinder : SerializationBinder
{
    static readonly Type[] saveTypes =
    {
        typeof(SaveData), typeof(List<string>), typeof(List<int>), typeof(Dictionary<string, int>),
        typeof(KeyValuePair<string, int>),
        // The comparer that Dictionary<string, int> writes with its entries; it isn't public, so it is named.
        Type.GetType("System.Collections.Generic.GenericEqualityComparer`1[System.String]")
    };

    public override Type BindToType(string assemblyName, string typeName)
    {
        Type type = Type.GetType(typeName + ", " + assemblyName);
        if (type == null || Array.IndexOf(saveTypes, type) < 0)
        {
            throw new SerializationException("A save file can't hold " + typeName);
        }
        return type;
    }
}
