using It.Garvanex.Ckube.Data.Exchange.Dao.Models;
using Microsoft.EntityFrameworkCore;

namespace It.Garvanex.Ckube.Data.Exchange.Dao
{
    public class ExchangeDataContext : DbContext
    {
        public ExchangeDataContext(DbContextOptions<ExchangeDataContext> options) : base(options)
        {
        }

        /// <summary>
        /// Entity designed to contain Activities resources, Projects resources and Task resources.
        /// </summary>
        public virtual DbSet<ResourceUnique> ResourceUniques { get; set; } = null!;

        /// <summary>
        /// Entity designed to connect a ResourceUnique with the referred modules
        /// </summary>
        public virtual DbSet<ResourceModule> ResourceModules { get; set; } = null!;

        /// <summary>
        /// The item and the fields that must be searchable inside or that must be passed to frontend
        /// (i.e. the search on arguments in this way could be always done in every database).
        /// </summary>
        public virtual DbSet<SearchableItem> SearchableItems { get; set; } = null!;

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<SearchableItem>(entity =>
            {
                entity.ToTable("searchable_items");

                // The key is generated by the database on insert, so new items leave Id unset.
                entity.Property(e => e.Id).HasColumnType("numeric(18,0)").ValueGeneratedOnAdd();

                // WithMany() has no navigation, so ResourceUnique exposes no collection of its
                // SearchableItems.
                entity.HasOne(d => d.ResourceUnique)
                    .WithMany()
                    .HasForeignKey(d => d.ResourceUniqueId)
                    .IsRequired()
                    .OnDelete(DeleteBehavior.ClientSetNull);

                entity.Property(r => r.ModuleItemId).HasColumnType("numeric(18,0)");
                entity.Property(s => s.FrontendItemId).HasMaxLength(26);
                entity.Property(s => s.Name).HasMaxLength(200);
                // These three are variable-length columns, so values are not padded.
                entity.Property(s => s.Arguments).IsFixedLength(false);
                entity.Property(s => s.OtherFields).IsFixedLength(false);
                entity.Property(s => s.FullTextSearch).IsFixedLength(false);
                entity.Property(s => s.Content).HasColumnType("date");
            });

            modelBuilder.Entity<ResourceModule>(entity =>
            {
                entity.ToTable("resources_module");
                entity.Property(r => r.ResourceModuleId).HasColumnType("numeric(18,0)");

                // ClientSetNull adds no cascade in the database, so removing a ResourceUnique that
                // still has module rows is refused there.
                entity.HasOne(d => d.ResourceUnique)
                    .WithMany(p => p.ResourceModules)
                    .HasForeignKey(d => d.ResourceUniqueId)
                    .IsRequired()
                    .OnDelete(DeleteBehavior.ClientSetNull);
            });

            modelBuilder.Entity<ResourceUnique>(entity =>
            {
                entity.ToTable("resources_unique");
                entity.Property(r => r.Id).HasColumnType("numeric(18,0)").ValueGeneratedOnAdd();
                entity.Property(r => r.ResourceId).HasColumnType("numeric(18,0)");

                entity.HasMany(d => d.ResourceModules)
                    .WithOne(p => p.ResourceUnique)
                    .OnDelete(DeleteBehavior.ClientSetNull);

                // A given ResourceId may repeat under different Sorgente values, but saving a
                // second row with the same pair fails.
                entity.HasIndex(r => new { r.ResourceId, r.Sorgente }).IsUnique();
            });

        }

    }
}
