// Stands in for the SVG Importer's renderer components (namespace SVGImporter): plain holders of the
// colour and the frame that the scripts set. Nothing is drawn.
using UnityEngine;

namespace SVGImporter
{
	public class SVGRenderer : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class SVGFrameAnimator : MonoBehaviour
	{
		public int frameIndex;
	}
}
