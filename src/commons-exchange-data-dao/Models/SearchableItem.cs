using System;

namespace It.Garvanex.Ckube.Data.Exchange.Dao.Models
{
    /// <summary>
    /// One search result entry for a resource's module. Name and OtherFields are only what gets
    /// displayed. Matching runs on FullTextSearch, so editing Name leaves search results unchanged
    /// until FullTextSearch is rebuilt. Content is a non-nullable DateTime and reads as
    /// DateTime.MinValue if never assigned. Updated and Deleted stay null until set. A row can
    /// therefore exist with a Deleted date, and readers must check it.
    /// </summary>
    public class SearchableItem
    {
        /// <summary>
        /// Codice identificativo univoco dell'item da inserire sul database
        /// </summary>
        public decimal Id { get; set; }

        /// <summary>
        /// ResourceUnique associato all'item
        /// </summary>
        public virtual ResourceUnique ResourceUnique { get; set; }

        /// <summary>
        /// Codice di collegamento della risorsa unique
        /// </summary>
        public decimal ResourceUniqueId { get; set; }

        /// <summary>
        /// Codice di collegamento del modulo
        /// </summary>
        public decimal ModuleItemId { get; set; }

        /// <summary>
        /// Indica il tipo di modulo
        /// </summary>
        public it.garvanex.data.exchange.commons.ModuleType ModuleType { get; set; }

        /// <summary>
        /// Indica il contenuto del menu ( se è padre/figlio/figlio che unisce in modo tridimensionale )
        /// </summary>
        public it.garvanex.data.exchange.commons.ContentModuleType ContentType { get; set; }

        /// <summary>
        /// Itemid da collegare al front-end
        /// </summary>
        public string FrontendItemId { get; set; }

        /// <summary>
        /// Nome del'item che verrà mostrato sui risultati di ricerca
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Argomenti aggiunti al collegamento per poter passare informazioni ulteriori al front-end
        /// </summary>
        public string Arguments { get; set; }

        /// <summary>
        /// Url
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Descrizione dell'item che verrà mostrato sui risultati di ricerca
        /// </summary>
        public string OtherFields { get; set; }

        /// <summary>
        /// Testo su cui verrà eseguita effettivamente la ricerca
        /// </summary>
        public string FullTextSearch { get; set; }

        /// <summary>
        /// Data di inserimento
        /// </summary>
        public DateTime Content { get; set; }

        /// <summary>
        /// Data ultimo aggiornamento
        /// </summary>
        public DateTime? Updated { get; set; }

        /// <summary>
        /// Data della cancellazione effettiva
        /// </summary>
        public DateTime? Deleted { get; set; }

        /// <summary>
        /// Id del sync status
        /// </summary>
        public it.garvanex.data.exchange.commons.SyncStatus SyncStatus { get; set; }
    }
}
