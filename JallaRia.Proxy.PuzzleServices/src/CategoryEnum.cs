namespace JallaRia.Proxy.PuzzleServices {
    using System.Runtime.Serialization;
    using System;
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CategoryEnum", Namespace="http://schemas.datacontract.org/2004/07/Web.Models")]
    public enum CategoryEnum : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Birds = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Animals = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Other = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        City = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Flowers = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Insects = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Wilderness = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Landscape = 7,
    }
}
