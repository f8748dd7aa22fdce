// Stand-in for the Autodesk Revit API: extensible storage (schemas registered for the session, entities on elements).
using System;
using System.Collections.Generic;
using System.Linq;
using RX = Autodesk.Revit.Exceptions;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public partial class Schema
    {
        static readonly Dictionary<Guid, Schema> s_schemas = new Dictionary<Guid, Schema>();
        readonly List<Field> m_fields = new List<Field>();
        internal bool m_erased;

        internal Schema(Guid guid, IEnumerable<FieldBuilder> fields)
        {
            GUID = guid;
            foreach (var f in fields) m_fields.Add(new Field(f.m_name));
        }

        public Guid GUID { get; }
        public static Schema Lookup(Guid guid) { lock (s_schemas) return s_schemas.TryGetValue(guid, out var s) ? s : null; }
        public Field GetField(string fieldName) => m_fields.FirstOrDefault(f => f.FieldName == fieldName);

        /// <summary>Removes the schema from the session; entities of it are no longer found on any element.</summary>
        public static void EraseSchemaAndAllEntities(Schema schema, bool overrideWriteAccessWithUserPermission)
        {
            lock (s_schemas) s_schemas.Remove(schema.GUID);
            schema.m_erased = true;
        }

        internal static Schema Register(Schema schema)
        {
            lock (s_schemas)
            {
                if (s_schemas.TryGetValue(schema.GUID, out var old)) return old;
                s_schemas[schema.GUID] = schema;
                return schema;
            }
        }
    }

    public partial class Field
    {
        internal Field(string name) { FieldName = name; }
        public string FieldName { get; }
    }

    public partial class FieldBuilder
    {
        internal readonly string m_name;
        internal FieldBuilder(string name) { m_name = name; }
    }

    public partial class SchemaBuilder
    {
        readonly Guid m_guid;
        readonly List<FieldBuilder> m_fields = new List<FieldBuilder>();
        public SchemaBuilder(Guid guid) { m_guid = guid; }
        /// <summary>
        /// The name is ignored, whereas Revit stores it as the schema's SchemaName.
        /// </summary>
        public SchemaBuilder SetSchemaName(string schemaName) => this;
        /// <summary>
        /// The field type is ignored, so Entity.Set and Entity.Get here never check a value's type
        /// against its field, as Revit does.
        /// </summary>
        public FieldBuilder AddSimpleField(string fieldName, Type fieldType)
        {
            var f = new FieldBuilder(fieldName);
            m_fields.Add(f);
            return f;
        }
        /// <summary>Registers the schema for the session (an already registered GUID gives the existing schema).</summary>
        public Schema Finish() => Schema.Register(new Schema(m_guid, m_fields));
    }

    public partial class Entity
    {
        readonly Schema m_schema;
        readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        /// <summary>An invalid (empty) entity: SchemaGUID is Guid.Empty.</summary>
        internal Entity() { }
        public Entity(Schema schema) { m_schema = schema; }

        public Schema Schema => m_schema;
        public Guid SchemaGUID => m_schema?.GUID ?? Guid.Empty;
        public bool IsValid() => m_schema != null;

        internal Entity Copy()
        {
            var e = new Entity(m_schema);
            foreach (var kv in m_values) e.m_values[kv.Key] = kv.Value;
            return e;
        }

        public FieldType Get<FieldType>(Field field) => Get<FieldType>(Name(field));
        public FieldType Get<FieldType>(string fieldName)
        {
            if (!IsValid()) throw new RX.InvalidOperationException("The entity is not valid.");
            if (m_schema.GetField(fieldName) == null) throw new RX.ArgumentException("The schema has no field " + fieldName + ".");
            if (m_values.TryGetValue(fieldName, out var v)) return (FieldType)v;
            return typeof(FieldType) == typeof(string) ? (FieldType)(object)"" : default(FieldType);
        }

        public void Set<FieldType>(Field field, FieldType value) => Set(Name(field), value);
        public void Set<FieldType>(string fieldName, FieldType value)
        {
            if (!IsValid()) throw new RX.InvalidOperationException("The entity is not valid.");
            if (m_schema.GetField(fieldName) == null) throw new RX.ArgumentException("The schema has no field " + fieldName + ".");
            m_values[fieldName] = value;
        }

        static string Name(Field field) => field?.FieldName ?? throw new ArgumentNullException(nameof(field));
    }
}
