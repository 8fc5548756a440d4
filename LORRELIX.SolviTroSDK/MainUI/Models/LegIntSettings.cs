/*
 * Plain settings for legitimate interest: whether it is allowed, whether its button shows, and the
 * texts for objecting and for removing an objection.
 */
namespace LORRELIX.SolviTroSDK.MainUI.Models
{
    public class LegIntSettings
    {
        public bool PAllowLI { get; set; }

        public bool PShowLegIntBtn { get; set; }
        
        public string PObjectLegIntText { get; set; }

        public string PObjectionAppliedText { get; set; }
        
        public string PRemoveObjectionText { get; set; }
    }
}
