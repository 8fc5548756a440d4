/*
 * Pairs a domain name with a text describing its use.
 */
namespace LORRELIX.SolviTroSDK.MainUI.Models
{
    public class DomainModel
    {
        public string Domain { get; set; }

        public string Use { get; set; }
    }
}
