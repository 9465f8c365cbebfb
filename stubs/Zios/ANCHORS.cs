// Stand-in for the Zios UI asset's anchor presets: the enum alone.
namespace Zios
{
	public enum ANCHORS
	{
		TOPLEFT, TOPCENTER, TOPRIGHT,
		MIDLEFT, MIDCENTER, MIDRIGHT,
		BOTTOMLEFT, BOTTOMCENTER, BOTTOMRIGHT,
		ALLSTRETCH
	}
}
