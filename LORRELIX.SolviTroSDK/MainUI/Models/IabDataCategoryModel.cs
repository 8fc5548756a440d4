namespace LORRELIX.SolviTroSDK.MainUI.Models
{
    /// <summary>
    /// An IAB data category with its id, name and description, plus the custom group it belongs to.
    /// </summary>
    public class IabDataCategoryModel
    {
        /// <summary>
        /// The identifier for this data category
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// The name of this data category
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The description for this data category
        /// </summary>
        public string Description { get; set; }

        public string CustomGroupId { get; set; }
    }
}
