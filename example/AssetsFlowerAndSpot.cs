/// <summary>The sounds the flower and spot-the-difference minigames play by name.</summary>
public static partial class Assets
{
	static void RegisterFlowerAndSpot()
	{
		Sounds(1, "Flower_rustle", "Flower_free_2", "Flower_hurt", "Flower_lost", "Flower_win");
		Sounds(0.5f, "Correct_answer", "Wrong_answer");
	}
}
