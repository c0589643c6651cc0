/*
 * Builds C# types at run time from parsed event description data and compiles them into an
 * in-memory assembly. GenerateDataStruct is the entry point. It puts three namespaces into one
 * CodeDOM compile unit (enums, then bit-field wrapper classes, then sequential-layout structs per
 * event, module and logger version) and passes the unit to the compiler. The structs refer to the
 * enums and wrapper classes by name only, so the names built in the bit-field and struct sections
 * must agree. Every generated property gets a display name chosen by the current UI culture, and
 * compile errors surface as a SafetyLogException.
 */
using SafetyLog.Service.EventDataParcer.TypeDescription;
using SafetyLog.Service.EventDataParcer.TypeDescription.Events;
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace SafetyLog.Service.EventDataParcer
{
    static internal class DataTypeGenerator
    {
        /// <summary>
        /// Imports shared by all three generated namespaces. The generated snippet code depends on
        /// them: Select and ToList need System.Linq, Encoding needs System.Text, PropertyInfo and
        /// GetCustomAttribute need System.Reflection, DictionaryEntry needs System.Collections and
        /// List needs System.Collections.Generic.
        /// </summary>
        static readonly CodeNamespaceImport[] Namespaces =
        {
            new CodeNamespaceImport("System"),
            new CodeNamespaceImport("System.Linq"),
            new CodeNamespaceImport("System.Text"),
            new CodeNamespaceImport("System.Reflection"),
            new CodeNamespaceImport("System.Collections"),
            new CodeNamespaceImport("System.ComponentModel"),
            new CodeNamespaceImport("System.Runtime.InteropServices"),
            new CodeNamespaceImport("System.Diagnostics"),
            new CodeNamespaceImport("SafetyLog.Service.EventDataParcer.TypeDescription"),
            new CodeNamespaceImport("System.Collections.Generic")
        };

        /// <summary>
        /// Returns the compiled assembly holding every generated type. The log types are copied
        /// into an array once because both the bit-field builder and the struct builder enumerate
        /// them. Any compile error throws instead of returning.
        /// </summary>
        internal static Assembly GenerateDataStruct(IEnumerable<LogType> logTypes, IEnumerable<enumerator> enums)
        {
            CodeCompileUnit compileUnit = new CodeCompileUnit();
            compileUnit.Namespaces.Add(_generateEnumTypes(enums));
            var logTypesArray = logTypes.ToArray();
            compileUnit.Namespaces.Add(_generateBitFieldTypes(logTypesArray));
            compileUnit.Namespaces.Add(_generateStructTypes(logTypesArray));
            return _compile(compileUnit);
        }

        #region Enums
        /// <summary>
        /// Each enumerator becomes one public enum in the Enums namespace, which the bit-field and
        /// struct namespaces import so their code can name these enums directly.
        /// </summary>
        private static CodeNamespace _generateEnumTypes(IEnumerable<enumerator> enums)
        {
            CodeNamespace classNamespace = new CodeNamespace("SafetyLog.Service.EventDataParcer.Enums");
            classNamespace.Imports.AddRange(Namespaces);
            classNamespace.Types.AddRange(enums.Select(_generateEnum).ToArray());
            return classNamespace;
        }

        /// <summary>
        /// Builds one enum whose underlying type comes from baseType through _getType. It adds one
        /// member per const, with the const's literal value and a Description attribute, and adds
        /// FlagsAttribute when isFlag is set.
        /// </summary>
        private static CodeTypeDeclaration _generateEnum(enumerator @enum)
        {
            CodeTypeDeclaration enumType = new CodeTypeDeclaration()
            {
                Attributes = MemberAttributes.Public,
                IsEnum = true,
                Name = @enum.name,
                BaseTypes = { _getType(@enum.baseType) }
            };
            // Each const keeps the value given in the description, so members are not numbered by
            // position. Two consts with the same name in one enum would make the compile step
            // throw.
            enumType.Members.AddRange(@enum.consts.Select(
                    @const => new CodeMemberField()
                    {
                        Name = @const.name,
                        InitExpression = new CodePrimitiveExpression(@const.value),
                        CustomAttributes = new CodeAttributeDeclarationCollection() { _getEnumFieldDescriptionAttribute(@const) }
                    }).Cast<CodeTypeMember>().ToArray());
            if (@enum.isFlag)
            {
                enumType.CustomAttributes.Add(new CodeAttributeDeclaration("FlagsAttribute"));
            }
            return enumType;
        }
        #endregion

        #region Structures

        /// <summary>
        /// Creates one struct per event, per module entry and per data version of every log type,
        /// skipping module data entries whose data is null. For each event, the module data of that
        /// same log type is used. A type with two events and one module with one data version
        /// therefore yields two structs that differ only by event name.
        /// </summary>
        private static CodeNamespace _generateStructTypes(IEnumerable<LogType> logTypes)
        {
            CodeNamespace structTypesNamespace = new CodeNamespace("SafetyLog.Service.EventDataParcer.Types");

            structTypesNamespace.Imports.AddRange(Namespaces);
            structTypesNamespace.Imports.Add(new CodeNamespaceImport("SafetyLog.Service.EventDataParcer.Enums"));
            structTypesNamespace.Imports.Add(new CodeNamespaceImport("SafetyLog.Service.EventDataParcer.BitFieldTypes"));
            CodeAttributeDeclarationCollection typeAttributes = new CodeAttributeDeclarationCollection();
            // Sequential layout keeps the backing fields in memory in their declaration order,
            // which is the order of data.field. Pack 0 leaves packing at the platform default.
            CodeAttributeDeclaration structLayout = new CodeAttributeDeclaration(
                    "StructLayoutAttribute",
                    new CodeAttributeArgument(new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(typeof(LayoutKind)), "Sequential")),
                    new CodeAttributeArgument("Pack", new CodePrimitiveExpression(0))
                );
            typeAttributes.Add(structLayout);

            // The Select that assigns CustomAttributes runs only for its side effect: it gives
            // every struct the same StructLayout collection, and the next Select hands back the
            // struct itself. ToArray enumerates the chain once, so each struct is built and tagged
            // exactly once.
            structTypesNamespace.Types.AddRange(
                logTypes.SelectMany(type => type.events, (type, evt) => new { type, evt }).SelectMany(e => e.type.modulesData, (@event, modulesData) => new { @event, modulesData }).Where(e => e.modulesData.data != null).SelectMany(e => e.modulesData.module, (e, module) => new { e, module })
                .SelectMany(e => e.e.modulesData.data, (e, data) => new { e, data })
                .Select(e => new { e, dataStruct = _generateStruct(e.e.module.id, e.e.e.@event.evt, e.data) })
                .Select(e => new { e, dataStruct = e.dataStruct.CustomAttributes = typeAttributes })
                .Select(e => e.e.dataStruct)
                .ToArray());


            return structTypesNamespace;
        }

        /// <summary>
        /// The struct name joins the event name, the module id (or the any constant when the id is
        /// negative) and the logger version. For example, event Stop, module 3 and version 2 give
        /// Stop_3_2. Members are added in a fixed order: all backing fields, then ordinary
        /// properties, then bit-field properties, then the Length, indexer and Properties snippets.
        /// </summary>
        private static CodeTypeDeclaration _generateStruct(long moduleId, Event @event, Data data)
        {
            string moduleName = moduleId < 0 ? Constants.AnyConst : moduleId.ToString();
            CodeTypeDeclaration @struct = new CodeTypeDeclaration($"{@event.name}_{moduleName}_{data.loggerVersion}")
            {
                Attributes = MemberAttributes.Public,
                IsStruct = true,
                BaseTypes = { typeof(IDataField) }
            };
            // Every field, hidden or not, gets a backing field, so hidden fields still take their
            // bytes in the sequential layout. Only the public properties skip them.
            @struct.Members.AddRange(data.field.Select(_generateField).Cast<CodeTypeMember>().ToArray());
            @struct.Members.AddRange(data.field.Where(dataField => !dataField.hidden && dataField.Items.All(i => !(i is BitFields))).Select(_generateProperty).Cast<CodeTypeMember>().ToArray());
            // The wrapper type name built here must match the class name built in
            // _generateBitFieldTypes (name_Bits_module_version), or the generated code will not
            // compile. The property itself takes the data field's name, so it reads the same
            // backing field.
            @struct.Members.AddRange(data.field.Where(dataField => !dataField.hidden && dataField.Items.Any(i => i is BitFields)).Select(dataField => _generateBitFiledProperty(dataField.name + "_Bits_" + moduleName + "_" + data.loggerVersion, dataField.name, _getFieldDescriptionAttribute(dataField))).Cast<CodeTypeMember>().ToArray());
            // Length counts the properties found by Properties, which leaves out Length and the
            // indexer themselves.
            var lengthProperty = new CodeSnippetTypeMember("\t\t[Browsable(false)]\n" +
                "\t\tpublic int Length { get { return this.Properties.Length; } }");
            @struct.Members.Add(lengthProperty);
            // The indexer pairs the DisplayName of the property at that position with the
            // property's current value. With no properties it returns an empty DictionaryEntry. It
            // relies on each property having a DisplayNameAttribute, and every property generated
            // in this class gets one.
            var indexer = new CodeSnippetTypeMember("\t\t[Browsable(false)]\n" +
                "\t\tpublic DictionaryEntry this[int index] { get { return this.Properties.Length != 0 ? new DictionaryEntry() { Key = Properties[index].GetCustomAttribute<DisplayNameAttribute>().DisplayName, Value = Properties[index].GetValue(this) } : new DictionaryEntry(); } }");
            @struct.Members.Add(indexer);
            // Properties reflects over the struct on every call and drops Item (the indexer's
            // name) and Length, leaving only data properties. Indexer positions follow the order
            // GetProperties returns.
            var properties = new CodeSnippetTypeMember("\t\tprivate PropertyInfo[] Properties { get { return this.GetType().GetProperties().Where(x => x.Name != \"Item\" && x.Name != \"Length\").ToArray();} }");
            @struct.Members.Add(properties);
            return @struct;
        }

        /// <summary>
        /// Makes the private backing field named "_" plus the field name, which every generated
        /// getter reads. Strings become byte arrays marshalled inline, with the declared length as
        /// the count of U1 elements; a string of length 16 becomes a byte[] with SizeConst 16.
        /// Other fields use the mapped primitive type, or an array of it.
        /// </summary>
        private static CodeMemberField _generateField(DataField field)
        {
            if (field.Items.Any(i => i is stringType))
            {
                var codeField = new CodeMemberField() { Name = $"_{field.name}", Attributes = MemberAttributes.Private, Type = new CodeTypeReference(typeof(Byte[])) };
                stringType strType = field.Items.First(i => i is stringType) as stringType;
                codeField.CustomAttributes.Add(new CodeAttributeDeclaration("MarshalAsAttribute",
                    new CodeAttributeArgument(new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(typeof(UnmanagedType)), "ByValArray")),
                    new CodeAttributeArgument("SizeConst", new CodePrimitiveExpression((int)strType.length)),
                    new CodeAttributeArgument("ArraySubType", new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(typeof(UnmanagedType)), "U1"))));
                return codeField;
            }
            // The FieldTypeEnum lookup uses First, so a non-string field without a FieldTypeEnum
            // item throws InvalidOperationException here.
            FieldTypeEnum fieldType = (FieldTypeEnum)(field.Items.First(i => i is FieldTypeEnum));
            if (!field.Items.Any(i => i is arrayType))
            {
                return new CodeMemberField() { Name = $"_{field.name}", Attributes = MemberAttributes.Private, Type = new CodeTypeReference(_getType(fieldType)) };
            }
            else
            {
                arrayType arrType = (arrayType)field.Items.First(i => i is arrayType);
                var codeField = new CodeMemberField() { Name = $"_{field.name}", Attributes = MemberAttributes.Private, Type = new CodeTypeReference($"{_getType(fieldType)}[]") };
                // With length 0, no MarshalAs is emitted and the array has no fixed inline size in
                // the struct.
                if (arrType.length != 0)
                {
                    codeField.CustomAttributes.Add(new CodeAttributeDeclaration("MarshalAsAttribute",
                        new CodeAttributeArgument(new CodeFieldReferenceExpression(new CodeTypeReferenceExpression(typeof(UnmanagedType)), "ByValArray")),
                        new CodeAttributeArgument("SizeConst", new CodePrimitiveExpression((int)arrType.length))));
                }
                return codeField;
            }
        }

        /// <summary>
        /// Picks the property kind in a fixed order: string first, then DateTime, then boolean,
        /// then plain types, with enums last. The string check comes before the FieldTypeEnum
        /// lookup, so string fields need no such item. A DateTime field that is also marked boolean
        /// becomes a DateTime property.
        /// </summary>
        private static CodeMemberProperty _generateProperty(DataField field)
        {
            if (field.Items.Any(i => i is stringType))
            {
                return _generateStringProperty(field);
            }
            if ((FieldTypeEnum)(field.Items.First(i => i is FieldTypeEnum)) == FieldTypeEnum.DateTime)
            {
                return _generateDateTimeProperty(field);
            }
            if (field.Items.Any(i => i is booleanType))
            {
                return _generateBoolProperty(field);
            }
            if (!field.Items.Any(i => i is enumType))
            {
                return _generateBaseTypeProperty(field);
            }
            return _generateEnumProperty(field);
        }

        /// <summary>
        /// Reads the backing field through DataTypeConverter.ByteToBool. When inverted is set, the
        /// getter compares that result with false, so a byte that converts to true reads as false
        /// and the other way round.
        /// </summary>
        private static CodeMemberProperty _generateBoolProperty(DataField field)
        {
            CodeMemberProperty boolProperty = new CodeMemberProperty
            {
                Name = field.name,
                Attributes = MemberAttributes.Public | MemberAttributes.Final,
                CustomAttributes = new CodeAttributeDeclarationCollection { _getFieldDescriptionAttribute(field) },
                Type = new CodeTypeReference(typeof(Boolean))
            };
            var invokeExpression = new CodeMethodInvokeExpression(new CodeMethodReferenceExpression(new CodeTypeReferenceExpression("DataTypeConverter"), "ByteToBool"), new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "_" + field.name));
            booleanType boolType = (booleanType)field.Items.First(i => i is booleanType);
            if (boolType.inverted)
            {
                boolProperty.GetStatements.Add(new CodeMethodReturnStatement(new CodeBinaryOperatorExpression(invokeExpression, CodeBinaryOperatorType.ValueEquality, new CodePrimitiveExpression(false))));
            }
            else
            {
                boolProperty.GetStatements.Add(new CodeMethodReturnStatement(invokeExpression));
            }
            return boolProperty;
        }

        /// <summary>
        /// The backing field holds the raw ulong, because _getType maps DateTime to ulong. The
        /// getter converts it through DataTypeConverter.UlongToDateTime on each read.
        /// </summary>
        private static CodeMemberProperty _generateDateTimeProperty(Field field)
        {
            CodeMemberProperty dateTimeProperty = new CodeMemberProperty
            {
                Name = field.name,
                Attributes = MemberAttributes.Public | MemberAttributes.Final,
                CustomAttributes = new CodeAttributeDeclarationCollection { _getFieldDescriptionAttribute(field) },
                Type = new CodeTypeReference(typeof(DateTime))
            };
            var invokeExpression = new CodeMethodInvokeExpression(new CodeMethodReferenceExpression(new CodeTypeReferenceExpression("DataTypeConverter"), "UlongToDateTime"), new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "_" + field.name));
            dateTimeProperty.GetStatements.Add(new CodeMethodReturnStatement(invokeExpression));
            return dateTimeProperty;
        }

        /// <summary>
        /// The getter turns the fixed byte array into ASCII text and replaces every byte up to 31
        /// with a space (32). For example, bytes 72, 105, 0, 0 give "Hi" followed by two spaces,
        /// and trailing padding is not trimmed. A null array, as in a default struct, gives an
        /// empty string.
        /// </summary>
        private static CodeMemberProperty _generateStringProperty(Field field)
        {
            CodeMemberProperty stringProperty = new CodeMemberProperty { Name = field.name, Type = new CodeTypeReference(typeof(string)), CustomAttributes = new CodeAttributeDeclarationCollection { _getFieldDescriptionAttribute(field) }, Attributes = MemberAttributes.Public | MemberAttributes.Final };
            stringProperty.GetStatements.Add(new CodeSnippetStatement("\t\tbyte[] bytes;\n" +
                $"\t\tif(this._{field.name} == null){{\n" +
                $"\t\t\tbytes = Array.Empty<byte>();\n" +
                $"\t\t}} else {{\n" +
                $"\t\t\tbytes = this._{field.name}.Select(x=>x <= 31? (byte)32:x).ToArray();\n" +
                $"\t\t}}\n" +
                $"\t\treturn Encoding.ASCII.GetString(bytes);\n"));
            return stringProperty;
        }

        /// <summary>
        /// The enum is referenced only by name, so enumName must match an enum generated from the
        /// enumerators. A scalar field is cast to the enum. An array field becomes a new List of
        /// the enum on each read and gets ExpandedConverter so a property grid can expand it.
        /// </summary>
        private static CodeMemberProperty _generateEnumProperty(DataField field)
        {
            string enumName = ((enumType)field.Items.First(i => i is enumType)).enumName;
            bool isArray = field.Items.Any(i => i is arrayType);
            CodeMemberProperty propertyField = new CodeMemberProperty()
            {
                Name = field.name,
                Attributes = MemberAttributes.Public | MemberAttributes.Final,
                CustomAttributes = new CodeAttributeDeclarationCollection() { _getFieldDescriptionAttribute(field) },
                Type = !isArray ? new CodeTypeReference(enumName) : new CodeTypeReference("List<" + enumName + ">")
            };
            if (!isArray)
            {
                propertyField.GetStatements.Add(new CodeMethodReturnStatement(new CodeCastExpression(enumName, new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "_" + field.name))));
            }
            else
            {
                CodeSnippetExpression code = new CodeSnippetExpression($"this._{field.name}.Select(x=>({enumName})x).ToList()");
                propertyField.GetStatements.Add(new CodeMethodReturnStatement(code));
                propertyField.CustomAttributes.Add(new CodeAttributeDeclaration("TypeConverterAttribute", new CodeAttributeArgument(new CodeTypeOfExpression(typeof(TypeDescription.ExpandedConverter)))));
            }
            return propertyField;
        }

        /// <summary>
        /// Here type is the wrapper class name and name is the data field's name. Each read builds
        /// a new wrapper from the current backing field, so changes made through the wrapper never
        /// reach the struct. The wrapper's constructor takes the same mapped type as the backing
        /// field, so the field is passed straight in.
        /// </summary>
        private static CodeMemberProperty _generateBitFiledProperty(string type, string name, CodeAttributeDeclaration displayName)
        {
            var propertyField = new CodeMemberProperty()
            {
                Name = name,
                Attributes = MemberAttributes.Public | MemberAttributes.Final,
                Type = new CodeTypeReference(type)
            };
            propertyField.GetStatements.Add(new CodeMethodReturnStatement(new CodeObjectCreateExpression(type, new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "_" + name))));
            propertyField.CustomAttributes.Add(displayName);
            return propertyField;
        }

        /// <summary>
        /// Returns the backing field as is, typed as the mapped primitive or an array of it. For
        /// arrays, the getter hands out the same array instance and the property gets
        /// ExpandedConverter for the property grid.
        /// </summary>
        private static CodeMemberProperty _generateBaseTypeProperty(DataField field)
        {
            FieldTypeEnum fieldType = (FieldTypeEnum)(field.Items.First(i => i is FieldTypeEnum));
            bool isArray = field.Items.Any(i => i is arrayType);
            CodeMemberProperty propertyField = new CodeMemberProperty()
            {
                Name = field.name,
                CustomAttributes = new CodeAttributeDeclarationCollection() { _getFieldDescriptionAttribute(field) },
                Attributes = MemberAttributes.Public | MemberAttributes.Final,
                Type = !isArray ? new CodeTypeReference(_getType(fieldType)) : new CodeTypeReference($"{_getType(fieldType)}[]")
            };
            propertyField.GetStatements.Add(new CodeMethodReturnStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "_" + field.name)));
            if (isArray)
            {
                propertyField.CustomAttributes.Add(new CodeAttributeDeclaration("TypeConverterAttribute", new CodeAttributeArgument(new CodeTypeOfExpression(typeof(TypeDescription.ExpandedConverter)))));
            }
            return propertyField;
        }

        #endregion

        #region Bit fields

        /// <summary>
        /// Builds the wrapper classes that the struct bit-field properties create. It walks the
        /// same log type, module data, module and data chain as the struct builder, but per field
        /// instead of per event. Because the class name has no event part, all events of a log type
        /// use the same wrapper.
        /// </summary>
        private static CodeNamespace _generateBitFieldTypes(IEnumerable<LogType> logTypes)
        {
            CodeNamespace bitFieldTypesNamespace = new CodeNamespace("SafetyLog.Service.EventDataParcer.BitFieldTypes");
            bitFieldTypesNamespace.Imports.AddRange(Namespaces);
            bitFieldTypesNamespace.Imports.Add(new CodeNamespaceImport("SafetyLog.Service.EventDataParcer.Enums"));
            CodeAttributeDeclarationCollection typeAttributes = new CodeAttributeDeclarationCollection();
            CodeAttributeDeclaration typeConverterAttribute = new CodeAttributeDeclaration(
                    "TypeConverterAttribute",
                    new CodeAttributeArgument(new CodeTypeOfExpression(typeof(ExpandableObjectConverter)))
                );
            typeAttributes.Add(typeConverterAttribute);

            // Every module and data version of each field that has BitFields gets its own wrapper
            // class. A negative module id is written as "any". All classes share one
            // attribute collection, which carries an ExpandableObjectConverter so a property grid
            // can expand them.
            bitFieldTypesNamespace.Types.AddRange(
                logTypes.SelectMany(type => type.modulesData, (type, modulesData) => new { type, modulesData })
                .Where(e => e.modulesData.data != null)
                .SelectMany(e => e.modulesData.module, (e, module) => new { e, module })
                .SelectMany(e => e.e.modulesData.data, (e, data) => new { e, data })
                .SelectMany(e => e.data.field, (e, fields) => new { e, fields })
                .Where(e => e.fields.Items.Any(i => i is BitFields))
                .Select(e => new { e, moduleId = e.e.e.module.id < 0 ? Constants.AnyConst : e.e.e.module.id.ToString() })
                .Select(e => new { e, className = $"{e.e.fields.name}_Bits_{e.moduleId}_{e.e.e.data.loggerVersion}" })
                .Select(e => new { e, bitFieldClass = _generateBitFieldClass(e.className, e.e.e.fields) })
                .Select(e => new { e, bitFieldClass = e.bitFieldClass.CustomAttributes = typeAttributes })
                .Select(e => e.e.bitFieldClass)
                .ToArray());


            return bitFieldTypesNamespace;
        }

        /// <summary>
        /// The wrapper keeps the raw value in _data, typed by the field's FieldTypeEnum and set
        /// only by the constructor, and exposes one read-only property per bit field. ToString
        /// widens _data to long and prints it in base 2; for example, 5 gives "101".
        /// </summary>
        private static CodeTypeDeclaration _generateBitFieldClass(String name, DataField data)
        {
            CodeTypeDeclaration @class = new CodeTypeDeclaration(name) { IsClass = true, Attributes = MemberAttributes.Public };
            FieldTypeEnum dataType = (FieldTypeEnum)(data.Items.First(i => i is FieldTypeEnum));
            CodeMemberField dataField = new CodeMemberField() { Attributes = MemberAttributes.Private | MemberAttributes.Final, Name = "_data", Type = new CodeTypeReference(_getType(dataType)), InitExpression = new CodePrimitiveExpression(0) };
            @class.Members.Add(dataField);
            CodeConstructor constructor = new CodeConstructor() { Attributes = MemberAttributes.Public | MemberAttributes.Final };
            constructor.Parameters.Add(new CodeParameterDeclarationExpression(_getType(dataType), "data"));
            constructor.Statements.Add(new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "_data"), new CodeArgumentReferenceExpression("data")));
            @class.Members.Add(constructor);
            @class.Members.AddRange(((BitFields)data.Items.First(i => i is BitFields)).bitField.Select(_generateBitFieldPropertyForClass).Cast<CodeTypeMember>().ToArray());
            var @override = new CodeMemberMethod() { Name = "ToString", Attributes = MemberAttributes.Public | MemberAttributes.Override, ReturnType = new CodeTypeReference(typeof(String)) };
            @override.Statements.Add(new CodeMethodReturnStatement(new CodeMethodInvokeExpression(new CodeTypeReferenceExpression(typeof(Convert)), "ToString", new CodeCastExpression(typeof(long), new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), "_data")), new CodePrimitiveExpression(2))));
            @class.Members.Add(@override);
            return @class;
        }

        /// <summary>
        /// Extracts length bits starting at startPosition from _data after a cast to ulong. For
        /// example, startPosition 3, length 4 and _data 88 give (88 &gt;&gt; 3) &amp; 15 = 11. Enum
        /// bit fields cast the result to the named enum and throw a SafetyLogException at
        /// generation time when no enum name is given. Other bit fields return UInt64.
        /// </summary>
        private static CodeMemberProperty _generateBitFieldPropertyForClass(BitField field)
        {
            CodeMemberProperty property = new CodeMemberProperty()
            {
                Name = field.name,
                Attributes = MemberAttributes.Final | MemberAttributes.Public,
                CustomAttributes = new CodeAttributeDeclarationCollection { _getFieldDescriptionAttribute(field) }
            };
            var retExpression = new CodeSnippetExpression($"((ulong)this._data >> {field.startPosition}) & ((1UL<<{field.length})-1)");
            if (field.isEnum)
            {
                if (field.enumName != null)
                {
                    property.Type = new CodeTypeReference(field.enumName);
                    property.GetStatements.Add(new CodeMethodReturnStatement(new CodeCastExpression(field.enumName, retExpression)));
                }
                else
                {
                    throw new CustomException.SafetyLogException($"Enum name for bitField {field.name} not specified! Check description files!");
                }
            }
            else
            {
                property.Type = new CodeTypeReference(typeof(UInt64));
                property.GetStatements.Add(new CodeMethodReturnStatement(retExpression));
            }
            return property;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Uses descru when the current UI culture equals culture 1049, and descen otherwise. If
        /// the chosen text is one of the two placeholder strings, the field name is put in front:
        /// name Speed gives "Speed (" plus the placeholder plus ")". This keeps entries without
        /// descriptions distinguishable in the DisplayName the indexer reads.
        /// </summary>
        static private CodeAttributeDeclaration _getFieldDescriptionAttribute(Field field)
        {
            string description = CultureInfo.CurrentUICulture.Equals(CultureInfo.GetCultureInfo(1049)) ? field.descru : field.descen;
            if (description == "Описание поля не задано" || description == "Field description not specified")
            {
                description = field.name + " (" + description + ")";
            }
            return new CodeAttributeDeclaration("DisplayNameAttribute", new CodeAttributeArgument(new CodePrimitiveExpression(description)));
        }

        /// <summary>
        /// Makes the same culture choice for enum consts, but with its own placeholder pair and a
        /// Description attribute instead of DisplayName.
        /// </summary>
        static private CodeAttributeDeclaration _getEnumFieldDescriptionAttribute(@const field)
        {
            string description = CultureInfo.CurrentUICulture.Equals(CultureInfo.GetCultureInfo(1049)) ? field.descru : field.descen;
            if (description == "Описание не задано" || description == "Description not specified")
            {
                description = field.name + " (" + description + ")";
            }
            return new CodeAttributeDeclaration("DescriptionAttribute", new CodeAttributeArgument(new CodePrimitiveExpression(description)));
        }

        /// <summary>
        /// Maps description types to CLR types. DateTime maps to ulong because the raw value is
        /// stored that way and converted only in the property getter. String maps to string,
        /// although _generateField stores string fields as byte arrays. Any other value throws.
        /// </summary>
        static private Type _getType(FieldTypeEnum type)
        {
            switch (type)
            {
                case FieldTypeEnum.@sbyte:
                    return typeof(sbyte);
                case FieldTypeEnum.@byte:
                    return typeof(byte);
                case FieldTypeEnum.@ushort:
                    return typeof(ushort);
                case FieldTypeEnum.@short:
                    return typeof(short);
                case FieldTypeEnum.@int:
                    return typeof(int);
                case FieldTypeEnum.@uint:
                    return typeof(uint);
                case FieldTypeEnum.@long:
                    return typeof(long);
                case FieldTypeEnum.@ulong:
                    return typeof(ulong);
                case FieldTypeEnum.@string:
                    return typeof(string);
                case FieldTypeEnum.DateTime:
                    return typeof(ulong);
                default:
                    throw new CustomException.SafetyLogException($"Type type not supported");
            }
        }

        /// <summary>
        /// Converts by name, so the text of baseType must be a member name of FieldTypeEnum.
        /// Otherwise Enum.Parse throws ArgumentException before the mapping is reached.
        /// </summary>
        private static Type _getType(baseType type)
        {
            return _getType((FieldTypeEnum)Enum.Parse(typeof(FieldTypeEnum), type.ToString()));
        }

        /// <summary>
        /// Compiles in memory without debug information. The generated code refers to IDataField,
        /// DataTypeConverter and ExpandedConverter, which must be found through these references.
        /// System.Core.dll supplies the Linq methods the snippets call.
        /// </summary>
        static private Assembly _compile(CodeCompileUnit codeCompileUnit)
        {
            CompilerParameters compilerParams = new CompilerParameters
            {
                GenerateExecutable = false,
                GenerateInMemory = true,
                IncludeDebugInformation = false
            };
            string[] references = { "System.dll", "SafetyLog.dll", "System.Core.dll", "mscorlib.dll" };
            compilerParams.ReferencedAssemblies.AddRange(references);
            // Requests the C# provider with compiler version v4.0.
            CodeDomProvider provider = CodeDomProvider.CreateProvider("CSharp", new Dictionary<String, String>
            {
                { "CompilerVersion", "v4.0" }
            });
            CompilerResults results = provider.CompileAssemblyFromDom(compilerParams, codeCompileUnit);
            // Warnings are filtered out, so only errors decide whether compilation failed.
            List<CompilerError> errors = results.Errors.Cast<CompilerError>().Where(e => !e.IsWarning).ToList();
            // Any error in the compiler results makes this throw; warnings do not. The message
            // lists every error text, one per line.
            if (errors.Count != 0)
            {
                throw new CustomException.SafetyLogException($"При обработке файлов описания событий произошла ошибка." + Environment.NewLine + $"{String.Join(Environment.NewLine, errors.Select(e => e.ErrorText))}");
            }
            return results.CompiledAssembly;
        }
        #endregion
    }
}
