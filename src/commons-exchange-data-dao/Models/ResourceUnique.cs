using System.Collections.Generic;

namespace It.Garvanex.Ckube.Data.Exchange.Dao.Models
{
    /// <summary>
    /// Id is the key in this database, while ResourceId is the identifier written to the user's
    /// database. ResourceModules has no initializer, so it stays null until assigned or loaded.
    /// </summary>
    public class ResourceUnique
    {
        /// <summary>
        /// Codice identificativo univoco della risorsa inserita nel database
        /// </summary>
        public decimal Id { get; set; }

        /// <summary>
        /// Codice identificativo univoco della risorsa che verrà inserito sul database dell'utente
        /// </summary>
        public decimal ResourceId { get; set; }

        /// <summary>
        /// Sorgente della risorsa da cui proviene i campi contentuali
        /// </summary>
        public it.garvanex.core.commons.ckube.SorgenteUtenteCkube Sorgente { get; set; }

        /// <summary>
        /// Moduli associati alla risorsa
        /// </summary>
        public virtual ICollection<ResourceModule> ResourceModules { get; set; }
    }
}
