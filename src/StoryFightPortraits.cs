using System.Linq;
using UnityEngine;

namespace wcbm
{
    /// <summary>
    /// Story Fight Portraits.
    ///	Manages the information about which boxers has a story portrait available.
    /// </summary>
    public class StoryFightPortraits : MonoBehaviour
    {
        /// <summary>
        /// Boxer Positions in the Story Fight Portraits.
        /// </summary>
        [SerializeField] private StoryPosition[] boxerPositions;
        
        /// <summary>
        /// Method for gettting the position of a given boxer in the story portraits.
        /// </summary>
        /// <param name="boxerName">Boxer Name. </param>
        /// <returns>The position and other infos about a given boxer. If there's no boxer with this name, returns null instead.</returns>
        public StoryPosition GetPosition(string boxerName) => boxerPositions.FirstOrDefault(a => a.boxerName.Contains(boxerName));
    }
}
