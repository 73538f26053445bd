/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
public delegate void AsyncOperationCompletedCallback(object p0, System.ComponentModel.AsyncCompletedEventArgs p1);
