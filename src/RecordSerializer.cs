using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Reflection;

/// <summary>
/// Serializes records of T0 into a text format: schema blocks first, then one "entity_" line per
/// record, with nested records following their parent and linked back to it by key. Construction
/// registers this instance in the shared context, so one context holds at most one serializer per
/// type.
/// </summary>
sealed class RecordSerializer<T0>: SerializerBase {
	private readonly Type objType;
	private readonly List<PropertyInfo> propInfos;
	private readonly PropertyInfo primaryKey;
	private string typeName;
	
	private readonly Dictionary<PropertyInfo, string> propertyNameAliases;
	private readonly Dictionary<PropertyInfo, SerializerBase> subSerializers;

	private PropertyInfo attachedTo;
	private readonly Dictionary<PropertyInfo, RecordSerializer<T0>> attachments;
	private bool namedProperties = false;
	
	// Elements that cannot contain properties or have an ambiguous parsing format should be un-serializable (string or Uri)
	// but are still objects, because they can be referenced
	private readonly Type stringType = typeof(string);
	private readonly Type uriType = typeof(Uri);

	public RecordSerializer(): this(new SerializerContext()) {
	}

	public RecordSerializer(SerializerContext cfg) {
		this.Context = cfg;
		objType = typeof(T0);
		// Registration happens before child serializers are created, so a property that refers
		// back to T0 reuses this instance through the context lookup and does not recurse forever.
		this.Context.serializers.Add(objType, this);
		
		typeName = objType.GetCustomAttributes(typeof(ColumnNameAttribute), false).
			OfType<ColumnNameAttribute>().
			Select(a => a.Name).
			FirstOrDefault() ?? objType.Name;

		// Value types, strings and Uris have no columns of their own; subSerializers and
		// attachments stay null for them, which the later null checks rely on.
		if (IsSimpleProperty(objType)) {
			propInfos = new List<PropertyInfo>();
			propertyNameAliases = new Dictionary<PropertyInfo, string>();
		} else {
			var rawProps = objType.GetProperties().
				Where(p => !p.GetCustomAttributes(typeof(IgnoreAttribute), false).Any()).ToArray();

			// Only readable and writable simple properties become columns; every other non-ignored
			// property but a read-only simple one, which could not be read back, is treated as a
			// child record.
			this.propInfos = rawProps.Where(IsWholeValue).ToList();
			this.propertyNameAliases = rawProps.ToDictionary(p => p, p => p.GetCustomAttributes(typeof(ColumnNameAttribute), true).
				OfType<ColumnNameAttribute>().
				Select(a => a.Name).
				FirstOrDefault() ?? p.Name);

			// SingleOrDefault throws if more than one column carries KeyAttribute, so a type may
			// mark at most one key.
			primaryKey = propInfos.SingleOrDefault(p => p.GetCustomAttributes(typeof(KeyAttribute), false).Any());

			var complexProps = rawProps.Except(propInfos).Where(p => !IsSimpleProperty(p.PropertyType)).ToArray();
			// Child properties without NestedAttribute are served by serializers for their element
			// type, which are shared through the context.
			subSerializers = complexProps.Where(p => !p.GetCustomAttributes(typeof(NestedAttribute), false).Any()).ToDictionary<PropertyInfo, PropertyInfo, SerializerBase>(p => p, 
				UnserializableToMetaObject);
			// Nested properties each get a private key-only serializer built by
			// AttachmentToSerializer. A type without a key has nothing to refer to its records by,
			// so its nested properties are left out.
			attachments = complexProps.Where(p => primaryKey != null && p.GetCustomAttributes(typeof(NestedAttribute), false).Any()).ToDictionary<PropertyInfo, PropertyInfo, RecordSerializer<T0>>(p => p,
				AttachmentToSerializer);
		}
	}

	/// <summary>
	/// Builds a key-only serializer for a nested property: its single column is the parent key, and
	/// it is never registered in the context.
	/// </summary>
	private RecordSerializer(SerializerContext cfg, string typeName, PropertyInfo pk) {
		this.Context = cfg;
		this.typeName = typeName;
		this.propInfos = new List<PropertyInfo> {
			pk
		};
		this.propertyNameAliases = new Dictionary<PropertyInfo, string>();
		this.propertyNameAliases[pk] = ResourceLookup.GetString(1992789387) + pk.Name;
	}

	internal override string TableName {
		get {
			return typeName;
		}
	}

	private bool IsSimpleProperty(Type type) {
		return type.IsValueType || type == stringType || type == uriType;
	}

	private static Type GetEnumerableType(Type type) {
		foreach(Type intType in type.GetInterfaces()) {
			if(intType.IsGenericType && intType.GetGenericTypeDefinition() == typeof(IEnumerable<>))
				return intType.GetGenericArguments()[0];
		}
		return null;
	}

	/// <summary>
	/// Writes the schema for this type and then for its child types. writtenElements is shared
	/// across the whole call tree, so each type's block appears at most once even when several
	/// properties refer to it.
	/// </summary>
	override protected internal string BuildSchema(List<Type> writtenElements) {
		StringBuilder ret = new StringBuilder();
		
		if(!writtenElements.Contains(objType)) { // This is a new type
			// Argument documentation
			if(!this.Context.Decaying) {
				ret.AppendLine(@"//");
				ret.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, @"// type {0}", typeName);
				ret.AppendLine();
				ret.AppendLine(@"//");
			}
			ret.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, @"{0}meta(""{1}"")",
				this.Context.KeyFirst ? ResourceLookup.GetString(1992789031) : string.Empty,
				typeName);
			ret.AppendLine();
			// A child type's first column holds its parent's key, so that column is declared ahead
			// of the type's own columns.
			if(attachedTo != null) {
				ret.AppendFormat(@"{0}: {1},", attachedTo.Name, MapTypeName(attachedTo.PropertyType));
				ret.AppendLine();
			}
			PropertyInfo lastBlockProp = propInfos.LastOrDefault();
			foreach(var info in propInfos) {
				// For value-column serializers the property is the parent's collection, so its
				// element type is reported rather than the collection type.
				ret.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, @"{0}: {1}", propertyNameAliases[info], namedProperties ?
					MapTypeName(GetEnumerableType(info.PropertyType)) :
					MapTypeName(info.PropertyType));
				// The trailing comma is left off only on the last column, and only when no key
				// line follows.
				if(lastBlockProp != info || primaryKey != null)
					ret.Append(',');
				ret.AppendLine();
			}
			if(primaryKey != null) {
				ret.AppendFormat(@"{0}: int,", propertyNameAliases[primaryKey]);
				ret.AppendLine();
			}
			ret.Append(')');
			if(!string.IsNullOrEmpty(this.Context.Description)) {
				ret.AppendFormat(@"`{0}`", this.Context.Description);
			}
			ret.AppendLine(@";");

			writtenElements.Add(objType);

			List<Type> subWritten = new List<Type>();
			// Sub-meta objects
			if(subSerializers != null) {
				foreach(var pair in subSerializers) {
					if(!subWritten.Contains(pair.Key.PropertyType)) {
						ret.AppendLine(pair.Value.BuildSchema(writtenElements));
						subWritten.Add(pair.Key.PropertyType);
					}
				}
			}
			if(attachments != null) {
				foreach(var pair in attachments) {
					// Every nested property has a block of its own. Its key-only serializer has no
					// type of its own, so it is checked against a list of its own.
					ret.AppendLine(pair.Value.BuildSchema(new List<Type>()));
				}
			}
		}
		return ret.ToString();
	}
	
	override protected internal void SetParentProperty(PropertyInfo where) {
		// Called when another meta object references this meta object
		attachedTo = where;
	}

	override protected internal void AddValueColumn(string alias, PropertyInfo pi) {
		// Called when another serializer references a property of this one
		propInfos.Add(pi);
		propertyNameAliases[pi] = pi.Name;
		namedProperties = true;
		typeName = alias;
	}

	/// <summary>
	/// Maps a CLR type to its schema name. Nullable types get "?", other supported primitives get
	/// "(?)". Unsupported types fall through to "ref".
	/// </summary>
	protected string MapTypeName(Type type) {
		Type typeRef = type;
		bool isPrim = false;

		try {
			string nullable = @"(?)";
			if(IsNullable(type)) {
				type = type.GetGenericArguments()[0];
				nullable = @"?";
			}
			if(type.IsEnum) {
				isPrim = true;
				return @"enum(" + String.Join(@",", Enum.GetNames(type)) + @")";
			} else if(type == typeof(SByte)) {
				return @"sbyte" + nullable;
			} else if(type == typeof(Byte)) {
				return @"byte" + nullable;
			} else if(type == typeof(Int16)) {
				return @"short" + nullable;
			} else if(type == typeof(UInt16)) {
				return @"ushort" + nullable;
			} else if(type == typeof(Int32)) {
				return @"int" + nullable;
			} else if(type == typeof(UInt32)) {
				return @"uint" + nullable;
			} else if(type == typeof(Int64)) {
				return @"long" + nullable;
			} else if(type == typeof(UInt64)) {
				return @"ulong" + nullable;

			} else if(type == typeof(float)) {
				return @"float" + nullable;
			} else if(type == typeof(double)) {
				return @"double" + nullable;

			} else if(type == typeof(string)) {
				isPrim = true;
				return @"string"; // Do not allow null-able strings
			} else if(type == typeof(bool)) {
				return @"bool" + nullable;
			} else if(type == typeof(DateTime)) {
				isPrim = true;
				return @"datetime" + nullable;
			}
		} finally {
			if(isPrim) {
				this.Context.couldBeReferenced.Add(typeRef);
			}
		}

		return @"ref";
	}
	
	private static bool IsNullable(Type type) {
		return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>);
	}


	/// <summary>
	/// Writes the schema, then every record, through an invariant-culture writer, so numbers and
	/// dates do not depend on the current culture. The stream is flushed but not closed.
	/// </summary>
	public void Save(System.IO.Stream stream, IEnumerable<T0> objs) {
		if(objs == null)
			throw new ArgumentNullException(@"objs");
		InvariantStreamWriter writer = new InvariantStreamWriter(stream);
		writer.Write(BuildSchema(new List<Type>()));
		foreach(var obj in objs) {
			Serialize(writer, obj, null);
		}
		writer.Flush();
	}

	/// <summary>
	/// Writes one record line and then, right after it, the lines of its child records, so each
	/// child follows its parent. Children get the parent's key value, or null when T0 has no key.
	/// </summary>
	private void Serialize(StreamWriter writer, T0 obj, object forParent) {
		object primaryValue = null;
		if(primaryKey != null)
			primaryValue = primaryKey.GetValue(obj, null);

		// Read takes the name between backticks and the values inside meta( ... ); DeserializeArgs
		// cuts off "meta(" and the character after it.
		writer.Write(@"entity_`{0}` meta( ", typeName);
		bool firstWritten = true;

		if(attachedTo != null) {
			// The parent-key column is written first so the reader can take it as args[0].
			Serialize(writer, attachedTo, forParent);
			firstWritten = false;
		}
		foreach(var info in propInfos) {
			if(!firstWritten)
				writer.Write(", ");
			firstWritten = false;
			// A value-column serializer writes the whole item, which is the element itself,
			// instead of reading a property from it.
			Serialize(writer, info, namedProperties ? (object)obj : info.GetValue(obj, null));
		}
		writer.WriteLine(@");");

		if(subSerializers != null) {
			foreach(var pair in subSerializers) {
				var val = pair.Key.GetValue(obj, null);
				// A collection, of values or of objects, is written item by item; a single non-null
				// value is wrapped in a one-element array.
				var iterator = val is IEnumerable ? ((IEnumerable)val).Cast<object>() : null;
				if(iterator != null)
					pair.Value.WriteRecords(writer, iterator, primaryValue);
				else if(val != null)
					pair.Value.WriteRecords(writer, new object[] { val }, primaryValue);
			}
		}
		if(attachments != null) {
			foreach(var pair in attachments) {
				var val = pair.Key.GetValue(obj, null);
				var iterator = val as IEnumerable<object>;
				if(iterator != null)
					pair.Value.WriteRecords(writer, iterator, primaryValue);
				else if(val != null)
					pair.Value.WriteRecords(writer, new object[] { val }, primaryValue);
			}
		}
	}

	private void Serialize(StreamWriter writer, PropertyInfo pi, object obj) {
		if(obj == null) {
			writer.Write(@"null");
			return;
		}

		string objAsStr = obj as string;
		if(pi.PropertyType == stringType || objAsStr != null) {
			// Backslashes and single quotes are escaped with a backslash; DeserializeArgs removes
			// that backslash again when reading.
			writer.Write(@"'{0}'", (objAsStr ?? string.Empty).Replace(@"\", @"\\").Replace(@"'", @"\'"));
		} else if(pi.PropertyType == typeof(DateTime) || pi.PropertyType == typeof(DateTime?)) {
			writer.Write(@"{0}", obj);
		} else if((obj as double?).GetValueOrDefault().Equals(double.NaN) ||
				(obj as float?).GetValueOrDefault().Equals(float.NaN)) {
			writer.Write(IsNullable(pi.PropertyType) ? @"null" : @"nan");
		} else if(this.Context.couldBeReferenced.Contains(pi.PropertyType)) {
			writer.Write(@"'{0}'", obj);
		} else {
			writer.Write(obj);
		}
	}

	override protected internal void WriteRecords(StreamWriter writer, IEnumerable<object> items, object forParent) {
		foreach(var item in items.OfType<T0>()) {
			Serialize(writer, item, forParent);
		}
	}

	

	/// <summary>
	/// Reads all lines once. Reference lines whose target was not yet read are retried a single
	/// time after everything else is loaded.
	/// </summary>
	public IEnumerable<T0> Read(System.IO.Stream stream) {
		var ret = new List<T0>();
		var objects = new Dictionary<Type, Dictionary<object, object>>();
		var links = new List<string>();
		var reader = new StreamReader(stream);

		string line;
		while((line = reader.ReadLine()) != null) {
			Deserialize(line, objects, ret, links);
		}
		foreach(var link in links) {
			Deserialize(link, objects, ret, new List<string>());
		}

		return ret;
	}

	private void Deserialize(string line, Dictionary<Type, Dictionary<object, object>> objects, List<T0> ret, List<string> links) {
		line = line.Trim();
		if(line.StartsWith(@"entity_", StringComparison.OrdinalIgnoreCase)) {
			// The record name is taken from between the first two backticks, and the arguments are
			// everything after the second backtick.
			var parts = line.Split('`');
			if(parts.Length > 2) {
				var name = parts[1];
				var args = line.Substring(parts[0].Length + parts[1].Length + 2);

				foreach(var ser in this.Context.serializers) {
					if(ser.Value.TableName.Equals(name, StringComparison.OrdinalIgnoreCase)) {
						ser.Value.ParseRow(ret, args, objects);
						return;
					}
					var resolved = ser.Value.TryResolveReference(name, objects, args);
					if(resolved == true)
						return;
					// A null result means the reference target is not loaded yet, so the line is
					// queued in links.
					if(!resolved.HasValue) {
						links.Add(line);
						return;
					}
				}
			}
		}
	}

	private string[] DeserializeArgs(string argsList, Dictionary<Type, Dictionary<object, object>> objects) {
		argsList = argsList.Trim();

		if(argsList.StartsWith(@"meta", StringComparison.OrdinalIgnoreCase) &&
			argsList.EndsWith(@";", StringComparison.OrdinalIgnoreCase)) {

			// Parse a tuple of strings
			var realArgsList = argsList.Substring(6, argsList.Length - 7).Trim(new char[] { '(', ')', ' ' }) + ",";
			bool inString = false; // Whether we are currently within a string
			bool scanNewToken = false;
			bool inEscape = false; // Whether we encountered a single backslash and required
				// an escaped string to be appended (one previously existed)
			var partsDynamic = new List<StringBuilder>();
			int index = -1;
			for(int i = 0; i < realArgsList.Length; i++) {
				var c = realArgsList[i];
				// Outside a string and between tokens, whitespace and commas are skipped.
				if(!(inString || scanNewToken || !(char.IsWhiteSpace(c) || c == ','))) {
					continue;
				}

				// Detect start quote
				if(!inString && !scanNewToken && c == '\'') {
					// ASSERT: We do not have an empty parts-string (NOT);
					// something has to be either whitespace or a comma between strings
					inString = true;
					scanNewToken = true;
					partsDynamic.Add(new StringBuilder());
					index++;
				} else {
					if(!inString && !scanNewToken) {
						partsDynamic.Add(new StringBuilder());
						scanNewToken = true;
						index++;
					}

					// Detect containing escape sequences - special one also detected outside of quotes
					if(inString && !inEscape && c == '\\') { // Enter escape mode, ignore regular characters in here
						inEscape = true;
					} else if(inEscape && (c == '\'' || c == '\\')) { // Single escape - append a literal escaped string
						inEscape = false;
						// Drops the backslash that went into the buffer just before, so \' is read
						// as a single quote and \\ as a single backslash.
						partsDynamic[index].Remove(partsDynamic[index].Length - 1, 1);
						partsDynamic[index].Append(c);
						continue;
					} else {
						inEscape = false;
					}

					// Detect end of string or comma
					if(inString && !inEscape && c == '\'') {
						scanNewToken = false;
						inString = false;
					} else if(!inString && c == ',') {
						// A bare unquoted null becomes a null argument. A quoted 'null' stays
						// text, because the check happens only outside quotes.
						if(partsDynamic[index].ToString().Equals(@"null", StringComparison.OrdinalIgnoreCase))
							partsDynamic[index] = null;
						scanNewToken = false;
					} else {
						partsDynamic[index].Append(c);
					}
				}
			}
			return partsDynamic.Select(a => a == null ? null : a.ToString()).ToArray();
		}
		return null;
	}

	private void DeserializeIndirect<TOuter>(IList<TOuter> ret, Dictionary<Type, Dictionary<object, object>> objects, string[] args) {
		object primaryKey = null;
		// Top-level records go straight into the result list. Child records are attached to their
		// parent, found by the key held in the first argument.
		if(typeof(TOuter) == typeof(T0)) {
			ret.Add(DeserializeBase<TOuter>(args, objects, ref primaryKey));
			return;
		}
		var val = DeserializeBase<T0>(args, objects, ref primaryKey);
		if(primaryKey != null) {
			var dict = objects[attachedTo.DeclaringType];
			var parent = dict[primaryKey];
			if(parent != null)
				this.Context.serializers[attachedTo.DeclaringType].AttachToParent(val, parent, this);
		}
	}

	internal override void ParseRow<TOuter>(IList<TOuter> ret, string argsList, Dictionary<Type, Dictionary<object, object>> objects) {
		var args = DeserializeArgs(argsList, objects);
		DeserializeIndirect(ret, objects, args);
	}
	
	// Links a deserialized object to a container or another serializable object
	override protected internal void AttachToParent(object d, object parent, SerializerBase attacher) {
		var subPair = subSerializers.FirstOrDefault(p => p.Value == attacher);
		if(subPair.Key != null) {
			var asList = subPair.Key.GetValue(parent, null) as IList;
			if(asList != null) {
				asList.Add(d);
				return;
			}
			if(GetEnumerableType(subPair.Key.PropertyType) == null)
				subPair.Key.SetValue(parent, d, null);
			return;
		}

		var attachedPair = attachments.FirstOrDefault(p => p.Value == attacher);
		if(attachedPair.Key != null) {
			var asList = attachedPair.Key.GetValue(parent, null) as IList;
			if(asList != null) {
				asList.Add(d);
				return;
			}
			if(GetEnumerableType(attachedPair.Key.PropertyType) == null)
				attachedPair.Key.SetValue(parent, d, null);
		}
	}
	
	// Sets a property of a serializable object
	override protected internal bool? TryResolveReference(string name, Dictionary<Type, Dictionary<object, object>> objects, string line) {
		if(attachments == null)
			return false;
		var pair = attachments.FirstOrDefault(p => ((SerializerBase)p.Value).TableName.Equals(name, StringComparison.OrdinalIgnoreCase));
		if(!(pair.Value == null)) {
			// Deserialize arguments again, ignoring any other object
			// (they should theoretically not exist)
			var args = DeserializeArgs(line, objects);
			var refType = pair.Value.attachedTo.DeclaringType;

			// args[0] is the parent key and args[1] is the key of the record that is referenced.
			var refPropVal = objects[refType][DeserializePrimitiveValue(args[0], pair.Value.attachedTo.PropertyType)];
			var type = pair.Value.propInfos.First().DeclaringType;
			var propVal = DeserializePrimitiveValue(args[1], this.Context.serializers[type].KeyType);

			// Target not loaded yet, so null is returned to ask the caller to queue the line for a
			// second pass.
			if(!objects[type].ContainsKey(propVal)) {
				return null;
			} else {
				var val = objects[type][propVal];
				this.Context.serializers[refType].AttachToParent(val, refPropVal, pair.Value);

				return true;
			}
		}
		return false;
	}

	
	protected internal override Type KeyType {
		get {
			return primaryKey == null ? null : primaryKey.PropertyType;
		}
	}

	private T1 DeserializeBase<T1>(string[] args, Dictionary<Type, Dictionary<object, object>> objects, ref object parentKey) {
		// Objects are composed of type initialization and a list of other
		// objects (of which this is the only parent)
		int offset = 0;
		if(attachedTo != null) {
			parentKey = DeserializePrimitiveValue(args[0], attachedTo.PropertyType);
			offset++; // Skip parent key, is already deserialized
		}
		if(namedProperties) // Read the value itself, which has no properties of its own
			return (T1)DeserializePrimitiveValue(args[offset], typeof (T1));

		// Else create new instance and use args for properties
		var obj = Activator.CreateInstance<T1>();
		foreach(var pi in propInfos) {
			var sub = DeserializeArg(args[offset], pi, obj);
			if(primaryKey == pi) {
				// Add to lookup table
				var nsType = typeof (T1);
				if(!objects.ContainsKey(nsType))
					objects[nsType] = new Dictionary<object, object>();
				// Dictionary.Add throws if two records of the same type share a key.
				objects[nsType].Add(sub, obj);
			}
			offset++;
		}

		return obj;
	}

	private object DeserializePrimitiveValue(string arg, Type type) {
		bool nullable = false;
		// Get non-nullable type or return null immediately
		if(IsNullable(type)) {
			type = type.GetGenericArguments()[0];
			nullable = true;
		}
		// An empty or null argument becomes null only for Nullable<T> types. For other types the
		// value goes to Convert or Enum.Parse unchanged.
		if(string.IsNullOrEmpty(arg) && type != typeof(string) && nullable)
			return null;
		object ret;

		if(type.IsEnum) {
			ret = Enum.Parse(type, arg, false);
		} else if(type == uriType) {
			ret = arg == null ? null : new Uri(arg, UriKind.RelativeOrAbsolute);
		} else {
			ret = Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
		}
		return ret;
	}

	private object DeserializeArg<T1>(string arg, PropertyInfo p, T1 obj) {
		var ret = DeserializePrimitiveValue(arg, p.PropertyType);
		// A null result leaves the property at whatever value the constructor gave it.
		if(ret != null) {
			// Just assign directly
			p.SetValue(obj, ret, null);
		}
		return ret;
	}

	private bool IsWholeValue(PropertyInfo info) {
		return info.CanRead && info.CanWrite && IsSimpleProperty(info.PropertyType);
	}

	// Unserializable includes enumerations of sub-meta objects (for instance lists)
	private SerializerBase UnserializableToMetaObject(PropertyInfo pi) {
		var ser = GetEnumerableType(pi.PropertyType) ?? pi.PropertyType;
		if(this.Context.serializers.ContainsKey(ser)) {
			return this.Context.serializers[ser];
		} else {
			var type = typeof(RecordSerializer<>);
			var typeArgs = new Type[] { ser };
			var obj = (SerializerBase)Activator.CreateInstance(type.MakeGenericType(typeArgs), new object[] {
				this.Context});
			// The child's parent column is typed after this type's key, which is null when T0 has
			// no key.
			obj.SetParentProperty(primaryKey);
			if(IsSimpleProperty(ser)) {
				obj.AddValueColumn(typeName + ResourceLookup.GetString(1992788682) + propertyNameAliases[pi], pi);
			}
			return obj;
		}
	}

	private RecordSerializer<T0> AttachmentToSerializer(PropertyInfo pi) {
		var prop = new RecordSerializer<T0>(this.Context, propertyNameAliases[pi] + ResourceLookup.GetString(1992788658), primaryKey);
		prop.SetParentProperty(primaryKey);
		return prop;
	}

	/// <summary>
	/// StreamWriter formats numbers through FormatProvider, so overriding it makes every written
	/// value culture-invariant.
	/// </summary>
	private sealed class InvariantStreamWriter : StreamWriter {
		public InvariantStreamWriter(Stream stream) : base(stream) {
		}

		public override IFormatProvider FormatProvider {
			get {
				return System.Globalization.CultureInfo.InvariantCulture;
			}
		}
	}
}
