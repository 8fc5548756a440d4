/*
 * Immutable holder for the reward amount sent with the user-reward event.
 */
namespace DalneRio.API.Rewarded
{
    public class RewardedItem
    {
        public double Amount { get; }

        public RewardedItem(double amount)
        {
            Amount = amount;
        }
    }
}
