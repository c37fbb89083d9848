/*
 * Wraps a StateCode with its display name for pickers. There is no Equals override, so instances
 * compare by reference.
 */
using TorneVex.Types;

namespace TorneVex.MobileApp.ViewModels
{
    public class StateCodeViewModel
    {
        public StateCode StateCode { get; }
        /// <summary>
        /// The state's [Description], e.g. "California".
        /// </summary>
        public string Name => StateCode.GetDescription();

        public StateCodeViewModel(StateCode stateCode)
        {
            StateCode = stateCode;
        }
    }
}
