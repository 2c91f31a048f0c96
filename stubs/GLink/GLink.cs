// Plain stand-in for the Naver Cafe SDK (GLink): opens nothing; records the calls made on it.
using System.Collections.Generic;

public class GLink
{
	static readonly GLink shared = new GLink();
	public readonly List<string> calls = new List<string>();

	public static GLink sharedInstance() { return shared; }

	public void setWidgetStartPosition(bool isLeft, int heightPercentage) { calls.Add("setWidgetStartPosition(" + isLeft + "," + heightPercentage + ")"); }
	public void executeHome() { calls.Add("executeHome"); }
}
