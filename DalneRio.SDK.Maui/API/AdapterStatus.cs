/*
 * Holds a fixed snapshot of one adapter's state, description and name, all set once by the
 * constructor.
 */
namespace DalneRio.API
{
    public enum AdapterState
    {
        NotReady,
        Ready,
    }

    public class AdapterStatus
    {
        public AdapterState InitializationState { get; private set; }
        public string Description { get; private set; }
        public string Name { get; private set; }

        /// <summary>
        /// Internal, so only code in this assembly creates instances.
        /// </summary>
        internal AdapterStatus(AdapterState state, string description, string name)
        {
            InitializationState = state;
            Description = description;
            Name = name;
        }
    }
}
