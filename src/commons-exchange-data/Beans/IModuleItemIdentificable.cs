/*
 * Declares the five properties that identify a module item: resource id and kind, item id, module
 * type and content type.
 */
namespace it.garvanex.data.exchange.commons.Beans
{
    public interface IModuleItemIdentificable
    {
        ResourceIdType ResourceIdType { get; set; }
        decimal ResourceId { get; set; }
        decimal ModuleItemId { get; set; }
        ModuleType ModuleType { get; set; }
        ContentModuleType ContentType { get; set; }
    }
}
