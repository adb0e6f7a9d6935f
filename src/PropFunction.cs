//The power-ups: armed by their buttons, disarmed by the tap that uses them
public static class PropFunction
{
	public static bool pIsUseRangeChange { get; set; }
	public static bool pIsUseRangeBomb { get; set; }
}
