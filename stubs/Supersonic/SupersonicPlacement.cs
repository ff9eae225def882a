// Stand-in of the Supersonic (ironSource) ad SDK: the placement its rewarded video callback passes. The real SDK
// declares it in the global namespace; the game names the type only.
public class SupersonicPlacement { }
