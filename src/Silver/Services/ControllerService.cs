/*
 * Fills a combo box from a lookup's table. It finds the lookup by name, finds the configured OleDB
 * domain that matches the lookup's identifier, and selects the value and text columns ordered by
 * text. It returns one item per row.
 */
using System.Data.OleDb;
using Silver.Application;
using Silver.Models.ViewModels;

namespace Silver.Services
{
    public interface IControllerService
    {
        /// <summary>
        /// The rows of the lookup's table, one item per row.
        /// </summary>
        Task<List<SilverComboBoxModel>> GetLookupComboBox(SilverSolution solution, string lookupName);
    }

    public class ControllerService : IControllerService
    {
        public async Task<List<SilverComboBoxModel>> GetLookupComboBox(SilverSolution solution, string lookupName)
        {
            // First throws InvalidOperationException when no lookup has that name. The domain
            // lookup on the next line throws the same way.
            var oleDB = solution.Lookups.First(x => x.Name == lookupName).Domain.OleDB;
            var domain = solution.Configuration.Domains.OleDB.First(x => x.Identifier == oleDB.OleDBIdentifier);
            using var connection = new OleDbConnection(domain.ConnectionString);
            await connection.OpenAsync();
            // Column order matters. Index 0 is ValueField and index 1 is TextField. Identifiers
            // pass through SqlBuilder.Quote.
            var command = new OleDbCommand($"SELECT {SqlBuilder.Quote(oleDB.ValueField)}, {SqlBuilder.Quote(oleDB.TextField)} FROM {SqlBuilder.Quote(oleDB.DataTableName)} ORDER BY {SqlBuilder.Quote(oleDB.TextField)}", connection);
            var items = new List<SilverComboBoxModel>();
            using var reader = command.ExecuteReader();
            // A null cell gives a null Text or Value. Value and StringValue always hold the same
            // string.
            while (reader.Read())
                items.Add(new SilverComboBoxModel(reader[1]?.ToString(), reader[0]?.ToString(), null) { StringValue = reader[0]?.ToString() });
            return items;
        }
    }
}
