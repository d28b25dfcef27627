/*
 * Defines the enumerations shared by the exchange beans; GetProperties writes them as integers, so
 * member order fixes the serialized values.
 */
namespace it.garvanex.data.exchange.commons
{
    public enum SyncStatus
    {
        SYNCED,
        ADDED,
        UPDATED,
        DELETED
    }

    public enum ModuleType
    {
        /// <summary>
        /// NULL is value 0, the default an unset ModuleType property holds.
        /// </summary>
        NULL,
        AT3,
        IMPOSTE_TARIFFE,
        PROCEDIMENTI
    }

    public enum ResourceIdType
    {
        GARVANEX,
        VOLI,
        MODULE
    }

    public enum ContentModuleType
    {
        CONTENT, 
        NODE
    }

    public enum FrontendViewType
    {
        TITOLO,
        LINK,
        ALLEGATO,
        TESTO,
        MODULO,
        PAGINA
    }
}
