/*
 * Serializes objects into a ByteWriter and rebuilds them from a ByteReader by reflecting over
 * their public fields. Both sides walk the fields in the order GetFields returns them. Primitive
 * fields and strings go through a switch on the CLR type name, and arrays carry a ushort count
 * prefix. Any other field type is written or read recursively as a nested object. Reading creates
 * the target class by name from the executing assembly and stops filling fields once the reader
 * reaches its end.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Dalmedex.NX
{
    public class ByteBufferHelper
    {
        /// <summary>
        /// The last class name passed to BufferToObj, used only in the string-read error log.
        /// Nested reads overwrite it, so it names the most recently started class.
        /// </summary>
        static string m_debugClassName;

        static Dictionary<string, int> ck;
        static Dictionary<string, int> cl;
        /// <summary>
        /// The assembly that BufferToObj searches by class name, so names must be full names of
        /// types defined in it.
        /// </summary>
        static Assembly m_assembly = Assembly.GetExecutingAssembly();
        /// <summary>
        /// Writes each public field in turn. The reader must walk the same type with the same field
        /// set for the bytes to line up.
        /// </summary>
        public static void ObjToBuffer(ByteWriter buffer, object obj)
        {
            FieldInfo[] fiArray = obj.GetType().GetFields();
            foreach (FieldInfo fi in fiArray)
            {
                string name = fi.Name;       //属性
                object value = fi.GetValue(obj); //值

                if (fi.FieldType.IsArray)
                {
                    if (null == value)
                    {
                        buffer.WriteUShort(0);
                        continue;
                    }
                    Array arrayList = (Array)value;
                    // The count is cast to ushort, so an array of more than 65535 elements has
                    // only the low 16 bits of its length written, and only that many elements are
                    // sent.
                    ushort length = (ushort)arrayList.Length;
                    buffer.WriteUShort(length);

                    for (int i = 0; i < length; i++)
                    {
                        object temp = arrayList.GetValue(i);
                        Type tempType = null == temp ? fi.FieldType.GetElementType() : temp.GetType();

                        // The element type comes from the runtime value, not the declared element
                        // type, except for a null element. A null string is written empty and a
                        // null object as a new one, as the reader reads them.
                        if (tempType.IsValueType || tempType.Name == "String")
                        {
                            ValueToBytes(buffer, tempType.Name, temp);
                        }
                        else
                        {
                            ObjToBuffer(buffer, temp ?? Activator.CreateInstance(tempType));
                        }
                    }
                } //数组
                else
                {
                    // A null non-string field is replaced with a fresh instance, so nested objects
                    // and value types always produce bytes. This needs a parameterless constructor
                    // on the field type.
                    if (null == value && "String" != fi.FieldType.Name)
                    {
                        value = Activator.CreateInstance(fi.FieldType);
                    }
                    ValueToBytes(buffer, fi.FieldType.Name, value);
                }
            }
        }
        private static void ValueToBytes(ByteWriter buffer, string name, object value)
        {
            // Matches the short type name, so an Int32 writes four bytes. Any type not listed,
            // such as a nested class, falls to default and is serialized field by field.
            switch (name)
            {
                case "Boolean":
                    buffer.WriteBoolean((bool)value);
                    break;
                case "Byte":
                    buffer.WriteByte((byte)value);
                    break;
                case "SByte":
                    buffer.WriteSByte((sbyte)value);
                    break;
                case "Int16":
                    buffer.WriteShort((short)value);
                    break;
                case "UInt16":
                    buffer.WriteUShort((ushort)value);
                    break;
                case "Int32":
                    buffer.WriteInt((int)value);
                    break;
                case "UInt32":
                    buffer.WriteUInt((uint)value);
                    break;
                case "Int64":
                    buffer.WriteLong((long)value);
                    break;
                case "UInt64":
                    buffer.WriteULong((ulong)value);
                    break;
                case "String":
                    buffer.WriteString((string)value);
                    break;
                default:
                    ObjToBuffer(buffer, value);
                    break;
            }
        }
        //===============================
        public static object BufferToObj(ByteReader buffer, string className)
        {
            object classObj = m_assembly.CreateInstance(className);
            m_debugClassName = className;
            // For an unknown class name this logs and returns null. A caller reading an array
            // element or a nested field then stores that null.
            if (null == classObj)//无法找到协议类
            {
                Debug.Log("@net协议类缺少====" + className);
                return null;
            }
            FieldInfo[] fiArray = classObj.GetType().GetFields();
            for (int i = 0; i < fiArray.Length; i++) //协议体
            {
                // Fields after the end of the data keep their defaults, so a shorter message still
                // yields an object.
                if (buffer.isReadEnd) break;

                FieldInfo fi = fiArray[i];
                if (fi.FieldType.IsArray)//数组
                {
                    ushort arrayLen = buffer.ReadUShort();
                    // The element type name is taken from the field type's text, so "Foo.Bar[]"
                    // becomes "Foo.Bar". Type.GetType without an assembly-qualified name looks
                    // only in the calling assembly and the core library.
                    string arrayName = fi.FieldType.ToString().Replace("[]", string.Empty);
                    Type t = Type.GetType(arrayName);
                    Array valueList = Array.CreateInstance(t, arrayLen);
                    if (t.IsValueType || "String" == t.Name) //值类型
                    {
                        for (int n = 0; n < arrayLen; n++)
                        {
                            valueList.SetValue(BytesToValue(buffer, t.Name, fi.Name), n);
                        }
                    }
                    else
                    {
                        for (int j = 0; j < arrayLen; j++)
                        {
                            // Object elements are read recursively by the element's full name, and
                            // each one consumes its own fields from the same reader.
                            valueList.SetValue(BufferToObj(buffer, arrayName), j);
                        }
                    }
                    fi.SetValue(classObj, valueList);
                }
                else if (fi.FieldType.IsValueType || "String" == fi.FieldType.Name)//值类型
                {
                    object value = BytesToValue(buffer, fi.FieldType.Name, fi.Name);
                    // A null means the reader was already at its end, so the field keeps its
                    // default.
                    if (null != value)
                    {
                        fi.SetValue(classObj, value);
                    }
                }
                else
                {
                    // Nested class fields are rebuilt by recursing with the field type's full
                    // name.
                    fi.SetValue(classObj, BufferToObj(buffer, fi.FieldType.ToString()));
                }
            }
            return classObj;
        }


        static object BytesToValue(ByteReader buffer, string typeName, string filedName = "")
        {
            // At the end of the data this returns null without reading. A type name outside the
            // switch also yields null and consumes no bytes.
            if (buffer.isReadEnd) return null;
            object obj = null;
            switch (typeName)
            {
                case "Boolean":
                    obj = buffer.ReadBoolean();
                    break;
                case "Byte":
                    obj = buffer.ReadByte();
                    break;
                case "SByte":
                    obj = buffer.ReadSByte();
                    break;
                case "Int16":
                    obj = buffer.ReadShort();
                    break;
                case "UInt16":
                    obj = buffer.ReadUShort();
                    break;
                case "Int32":
                    obj = buffer.ReadInt();
                    break;
                case "UInt32":
                    obj = buffer.ReadUInt();
                    break;
                case "Int64":
                    obj = buffer.ReadLong();
                    break;
                case "UInt64":
                    obj = buffer.ReadULong();
                    break;
                case "String":
                    try
                    {
                        // A failed string read is logged with the class and field name and yields
                        // null instead of throwing.
                        obj = buffer.ReadString();
                    }
                    catch (Exception)
                    {
                        Debug.LogError("error!!" + m_debugClassName + "==" + filedName + "==cmd=");
                    }
                    break;
            }
            return obj;
        }

    }
}
