[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="EnumSchema")]
[System.Xml.Serialization.XmlRootAttribute(Namespace="EnumSchema", IsNullable=false)]
public partial class enumerator {
    
    [System.Xml.Serialization.XmlArrayItemAttribute("const", IsNullable=false)]
    public @const[] consts;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string name;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public baseType baseType;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public bool isFlag;
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="EnumSchema")]
public partial class @const {
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string name;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public long value;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string descru;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string descen;
}
