namespace Mono.Xml
{
    /// <summary>
    /// Handler base of the query loaders (XmlLoaderBase); parses as BaseXmlHandler does.
    /// </summary>
    public class XmlHandlerBaseCS : BaseXmlHandler
    {
    }
}
