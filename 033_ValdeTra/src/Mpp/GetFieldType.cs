/*
 * Maps a task or resource field id to the MPPFieldType of the value it holds. Ordinary fields go
 * through MPPFields.GetType, which yields the CLR type of the property behind the id, and FromType
 * classifies that type. Enterprise custom fields, those MPPFields.IsECF accepts, instead look up
 * their CustomField definition in the file's enterprise extra-field tables and map its declared
 * FieldType.
 */
using System;
using ValdeTra.src.mpp.Agile;

namespace ValdeTra.Mpp
{
    /// <summary>
    /// The kind of value (MPPFieldType) a task or resource field holds, found from the property
    /// behind its field id; enterprise custom fields take theirs from the file's field definition.
    /// </summary>
    public static class GetFieldType
    {
        public static MPPFieldType Task(int fieldId)
        {
            return FromType(MPPFields.GetType(fieldId, ClassType.TASK));
        }

        public static MPPFieldType Resource(int fieldId)
        {
            return FromType(MPPFields.GetType(fieldId, ClassType.RESOURCE));
        }

        public static MPPFieldType GetType(int fieldId, ClassType classType, MPPFile file = null)
        {
            if (MPPFields.IsECF(fieldId))
            {
                // Without a file the custom field definition cannot be read, so the type is NONE.
                if (file == null) return MPPFieldType.NONE;
                CustomField field = (CustomField)(classType == ClassType.RESOURCE ? file.Resource_Enterprise_Extra_Fields[fieldId] : file.Task_Enterprise_Extra_Fields[fieldId]);
                if (field == null) return MPPFieldType.NONE;
                switch (field.Type)
                {
                    case CustomField.FieldType.Cost: return MPPFieldType.MPPCost;
                    case CustomField.FieldType.Date:
                    case CustomField.FieldType.Start:
                    case CustomField.FieldType.Finish: return MPPFieldType.MPPDate;
                    case CustomField.FieldType.Duration: return MPPFieldType.MPPDuration;
                    case CustomField.FieldType.Flag: return MPPFieldType.MPPBool;
                    case CustomField.FieldType.Number: return MPPFieldType.MPPNumber;
                    // Any FieldType not listed above maps to STRING.
                    default: return MPPFieldType.STRING;
                }
            }
            return classType == ClassType.RESOURCE ? Resource(fieldId) : Task(fieldId);
        }

        private static MPPFieldType FromType(Type type)
        {
            if (type == null) return MPPFieldType.NONE;
            // A Nullable type is unwrapped first, so int? classifies as INT.
            type = Nullable.GetUnderlyingType(type) ?? type;
            MPPFieldType fieldType;
            // A type whose name starts with "MP" and matches an MPPFieldType member maps to that
            // member, e.g. MPPCost gives MPPFieldType.MPPCost; a name with no matching member,
            // such as MPPWorkContourEnum, falls through to the checks below.
            if (type.Name.StartsWith("MP") && Enum.TryParse(type.Name, out fieldType)) return fieldType;
            if (type == typeof(Sprint)) return MPPFieldType.MPPSprint;
            if (type == typeof(BoardColumn)) return MPPFieldType.MPPBoardColumn;
            // This check runs after the name match, so only enums without a matching member become
            // ENUMERATION.
            if (type.IsEnum) return MPPFieldType.ENUMERATION;
            if (type == typeof(int) || type == typeof(short) || type == typeof(long)) return MPPFieldType.INT;
            if (type == typeof(bool)) return MPPFieldType.BOOL;
            if (type == typeof(decimal) || type == typeof(double) || type == typeof(float)) return MPPFieldType.DECIMAL;
            if (type == typeof(string)) return MPPFieldType.STRING;
            return MPPFieldType.NONE;
        }
    }
}
