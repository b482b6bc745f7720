// Stand-in for the asset-store control Occult.UI.MultiSelectDropdown: holds the chosen options.
using System.Collections.Generic;
using UnityEngine;

namespace Occult.UI
{
    public class MultiSelectDropdown : MonoBehaviour
    {
        public List<int> value = new List<int>();
    }
}
