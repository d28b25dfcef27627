-- Tables mapped by ExchangeDataContext (PostgreSQL).
-- numeric(18,0) keys cannot be identity columns: the generated ones take their value from a sequence.

CREATE SEQUENCE resources_unique_id_seq;
CREATE SEQUENCE searchable_items_id_seq;

CREATE TABLE resources_unique (
    "Id" numeric(18,0) NOT NULL DEFAULT nextval('resources_unique_id_seq'),
    "ResourceId" numeric(18,0) NOT NULL,
    "Sorgente" integer NOT NULL,
    CONSTRAINT "PK_resources_unique" PRIMARY KEY ("Id")
);

CREATE TABLE resources_module (
    "ResourceModuleId" numeric(18,0) NOT NULL,
    "ResourceUniqueId" numeric(18,0) NOT NULL,
    "ModuleType" integer NOT NULL,
    CONSTRAINT "PK_resources_module" PRIMARY KEY ("ResourceModuleId"),
    CONSTRAINT "FK_resources_module_resources_unique_ResourceUniqueId" FOREIGN KEY ("ResourceUniqueId") REFERENCES resources_unique ("Id")
);

CREATE TABLE searchable_items (
    "Id" numeric(18,0) NOT NULL DEFAULT nextval('searchable_items_id_seq'),
    "ResourceUniqueId" numeric(18,0) NOT NULL,
    "ModuleItemId" numeric(18,0) NOT NULL,
    "ModuleType" integer NOT NULL,
    "ContentType" integer NOT NULL,
    "FrontendItemId" character varying(26),
    "Name" character varying(200),
    "Arguments" text,
    "Url" text,
    "OtherFields" text,
    "FullTextSearch" text,
    "Content" date NOT NULL,
    "Updated" timestamp without time zone,
    "Deleted" timestamp without time zone,
    "SyncStatus" integer NOT NULL,
    CONSTRAINT "PK_searchable_items" PRIMARY KEY ("Id"),
    CONSTRAINT "FK_searchable_items_resources_unique_ResourceUniqueId" FOREIGN KEY ("ResourceUniqueId") REFERENCES resources_unique ("Id")
);

CREATE INDEX "IX_resources_module_ResourceUniqueId" ON resources_module ("ResourceUniqueId");
CREATE UNIQUE INDEX "IX_resources_unique_ResourceId_Sorgente" ON resources_unique ("ResourceId", "Sorgente");
CREATE INDEX "IX_searchable_items_ResourceUniqueId" ON searchable_items ("ResourceUniqueId");
