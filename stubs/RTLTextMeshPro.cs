// Stand-in for the RTLTMPro package's right-to-left text component: it holds its text. The shaping
// and right-to-left layout that the package does are rendering, and are not rebuilt.
using UnityEngine;

namespace RTLTMPro
{
    public class RTLTextMeshPro : Behaviour
    {
        public string text;
    }
}
