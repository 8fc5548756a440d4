/*
 * Wraps an item together with its position and a flag marking the last item.
 */
namespace LORRELIX.SolviTroSDK.MainUI.Models
{
    public class IndexedItem<T>
    {
        public int Index { get; set; }

        public T Item { get; set; }

        public bool IsLastItem { get; set; }
    }
}
