[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="DataEventSchema")]
public enum FieldTypeEnum {
    
    @byte,
    
    @sbyte,
    
    @ushort,
    
    @short,
    
    @int,
    
    @uint,
    
    @long,
    
    @ulong,
    
    @string,
    
    DateTime,
}
