using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

/// <summary>
/// What every record serializer offers the others that share its context.
/// </summary>
internal abstract class SerializerBase
{
	protected SerializerContext Context { get; set; }

	internal abstract string TableName { get; }

	protected internal abstract Type KeyType { get; }

	protected internal abstract string BuildSchema(List<Type> writtenElements);

	protected internal abstract void SetParentProperty(PropertyInfo where);

	protected internal abstract void AddValueColumn(string alias, PropertyInfo pi);

	protected internal abstract void WriteRecords(StreamWriter writer, IEnumerable<object> items, object forParent);

	internal abstract void ParseRow<TOuter>(IList<TOuter> ret, string argsList, Dictionary<Type, Dictionary<object, object>> objects);

	protected internal abstract void AttachToParent(object d, object parent, SerializerBase attacher);

	protected internal abstract bool? TryResolveReference(string name, Dictionary<Type, Dictionary<object, object>> objects, string line);
}

/// <summary>
/// Shared by the serializers of one call tree: the serializer of each type and the settings of the
/// written schema.
/// </summary>
internal sealed class SerializerContext
{
	public readonly Dictionary<Type, SerializerBase> serializers = new Dictionary<Type, SerializerBase>();

	public readonly HashSet<Type> couldBeReferenced = new HashSet<Type>();

	/// <summary>
	/// Leaves the comment lines out of the schema.
	/// </summary>
	public bool Decaying { get; set; }

	public bool KeyFirst { get; set; }

	public string Description { get; set; }
}

[AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
internal sealed class ColumnNameAttribute : Attribute
{
	public ColumnNameAttribute(string name)
	{
		Name = name;
	}

	public string Name { get; private set; }
}

[AttributeUsage(AttributeTargets.Property)]
internal sealed class IgnoreAttribute : Attribute
{
}

[AttributeUsage(AttributeTargets.Property)]
internal sealed class KeyAttribute : Attribute
{
}

[AttributeUsage(AttributeTargets.Property)]
internal sealed class NestedAttribute : Attribute
{
}
