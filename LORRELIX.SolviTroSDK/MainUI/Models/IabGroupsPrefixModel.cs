/*
 * Holds the id prefix for each IAB category kind; VendorsViewModel matches filter ids against
 * these to sort the selections.
 */
namespace LORRELIX.SolviTroSDK.MainUI.Models
{
    public class IabGroupsPrefixModel
    {
        public string Purpose { get; set; }

        public string SpecialPurpose { get; set; }

        public string Feature { get; set; }

        public string SpecialFeature { get; set; }

        public string Stack { get; set; }
    }
}
