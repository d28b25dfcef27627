
namespace it.garvanex.core.commons.ckube
{
    /// <summary>
    /// Sorgente della risorsa: i numeri coincidono con quelli di ResourceIdType
    /// </summary>
    public enum SorgenteUtenteCkube
    {
        /// <summary>
        /// Implicit numbers 0 and 1 are compared with ResourceIdType by number, so keep this order.
        /// </summary>
        GARVANEX,
        VOLI
    }
}
