// Glue for Entity Framework 6 on SQLite's netstandard build (standing in for SQL Server): that build
// gives EF no provider factory for a connection, so this configuration, named in src/Web.config, resolves it.
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;

namespace Stubs
{
    public class SQLiteConfiguration : DbConfiguration
    {
        public SQLiteConfiguration()
        {
            SetProviderFactoryResolver(new FactoryResolver());
        }

        private class FactoryResolver : IDbProviderFactoryResolver
        {
            public DbProviderFactory ResolveProviderFactory(DbConnection connection)
            {
                return connection is SQLiteConnection ? SQLiteFactory.Instance : DbProviderFactories.GetFactory(connection);
            }
        }
    }
}
