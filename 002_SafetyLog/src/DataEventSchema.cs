[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="DataEventSchema")]
[System.Xml.Serialization.XmlRootAttribute(Namespace="DataEventSchema", IsNullable=false)]
public partial class LogType {
    
    [System.Xml.Serialization.XmlArrayItemAttribute("event", IsNullable=false)]
    public Event[] events;
    
    [System.Xml.Serialization.XmlElementAttribute("modulesData")]
    public LogTypeModulesData[] modulesData;
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="DataEventSchema")]
public partial class Event {
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string name;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public ushort code;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string descru;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string descen;
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="DataEventSchema")]
public partial class LogTypeModulesData {
    
    [System.Xml.Serialization.XmlElementAttribute("module")]
    public LogTypeModulesDataModule[] module;
    
    [System.Xml.Serialization.XmlElementAttribute("data")]
    public Data[] data;
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="DataEventSchema")]
public partial class LogTypeModulesDataModule {
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public long id;
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="DataEventSchema")]
public partial class Data {
    
    [System.Xml.Serialization.XmlElementAttribute("field")]
    public DataField[] field;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string loggerVersion;
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="DataEventSchema")]
public partial class Field {
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string name;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string descru;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string descen;
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="DataEventSchema")]
public partial class DataField : Field {
    
    [System.Xml.Serialization.XmlElementAttribute("array", typeof(arrayType))]
    [System.Xml.Serialization.XmlElementAttribute("bitFields", typeof(BitFields))]
    [System.Xml.Serialization.XmlElementAttribute("boolean", typeof(booleanType))]
    [System.Xml.Serialization.XmlElementAttribute("enum", typeof(enumType))]
    [System.Xml.Serialization.XmlElementAttribute("string", typeof(stringType))]
    [System.Xml.Serialization.XmlElementAttribute("type", typeof(FieldTypeEnum))]
    public object[] Items;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool hidden;
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="DataEventSchema")]
public partial class stringType {
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public uint length;
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="DataEventSchema")]
public partial class arrayType {
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public uint length;
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="DataEventSchema")]
public partial class booleanType {
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool inverted;
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="DataEventSchema")]
public partial class enumType {
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string enumName;
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="DataEventSchema")]
public partial class BitFields {
    
    [System.Xml.Serialization.XmlElementAttribute("bitField")]
    public BitField[] bitField;
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="DataEventSchema")]
public partial class BitField : Field {
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public byte startPosition;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public byte length;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool isEnum;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string enumName;
}
