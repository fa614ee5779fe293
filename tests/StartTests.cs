/*
 * Plays one scripted session from the title menu through stage 1-1's clear and checks each screen
 * dump along the way.
 */
using Xunit;

/// <summary>The start as the README shows it: one session from the menu to stage 1-1's clear.</summary>
public class StartTests
{
	[Fact]
	public void SessionGoesFromTheMenuThroughTheShelterIntoStageOneToItsClear()
	{
		string output = Harness.Play(Harness.NewDataFolder(), string.Join("\n", "show", "tap \"Touch Screen\"", "tap Play", "show", "tap Start", "wait 3", "show",
			"tap Dialog", "wait 1", "show", "tap Skip", "wait 1", "tap Dialog", "wait 3", "show", "tap Skip", "wait 6", "show", "wait 15", "show") + "\n");
		// Each of the seven bare shows prints one "Scene: " dump, so splitting gives eight pieces,
		// with the text before the first dump at index 0.
		string[] screens = output.Split("Scene: ");
		Assert.Equal(8, screens.Length);
		Assert.StartsWith("Menu", screens[1]);
		Assert.Contains("Statistics: <size=22>Stage 1-1", screens[2]);
		Assert.StartsWith("Shelter", screens[3]);
		Assert.Contains("Name: Necta", screens[3]);
		Assert.StartsWith("Main", screens[5]);
		Assert.Contains("Score: 0", screens[5]);
		// The score starts at 0 and is positive six seconds later.
		Assert.Matches(@"Score: [1-9]\d*", screens[6]);
		Assert.Contains("Title: Stage Cleared!", screens[7]);
		Assert.Matches(@"Statistics: Score: [1-9]\d*\\n\\nCombo: [1-9]", screens[7]);
		Assert.DoesNotContain("Error:", output);
	}
}
