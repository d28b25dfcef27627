namespace It.Garvanex.Ckube.Data.Exchange.Dao.Models
{
    /// <summary>
    /// Links one ResourceUnique to one module type. ResourceUniqueId is the key of the
    /// ResourceUnique navigation, so the two should be kept consistent when either changes.
    /// </summary>
    public class ResourceModule
    {
        /// <summary>
        /// Modello associato
        /// </summary>
        public virtual ResourceUnique ResourceUnique { get; set; }

        /// <summary>
        /// Codice di collegamento della risorsa
        /// </summary>
        public decimal ResourceUniqueId { get; set; }

        /// <summary>
        /// Codice identificativo univoco ne la risorsa
        /// </summary>
        public decimal ResourceModuleId { get; set; }

        /// <summary>
        /// Nome del modulo della risorsa
        /// </summary>
        public it.garvanex.data.exchange.commons.ModuleType ModuleType { get; set; }
    }
}
