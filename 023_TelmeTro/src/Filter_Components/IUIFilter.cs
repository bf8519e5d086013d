/*
 * Contract for a filter UI that loads its state from a Query and saves it back, each call
 * returning a bool for success.
 */
using DraraVan.Connectors;

namespace TelmeTro.Filter_Components
{
    public interface IUIFilter
    {
        void InitializeUI();

        bool Save(Query query);

        bool LoadQuery(Query query);

        bool HasFilter { get; }

        bool IsEnabled { get; }

        void Dispose();

        Query.Conjunctions InitialConjunction { get; set; }
    }
}
