using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Unit = GameController.DeployableUnitType;

/// <summary>The battle planner: plans of bosses and the troops of each, saved with the pilot.</summary>
public class PlannerTests
{
	const string P = "Canvas/BattlePlanner/";

	static Harness NewPilotInPlanner()
	{
		var h = new Harness();
		h.Do("type Canvas/NewPlayerMenu/PilotName Viper");
		h.Do("click Canvas/NewPlayerMenu/OK");
		h.Do("click Canvas/MainMenu/BattlePlanner");
		return h;
	}

	static int Cost(string unit) { return Assets.deployables.deployablesAvailable.First(d => d.name == unit).cost; }

	static int Industry(string boss) { return Assets.bosses.bossesAvailable.First(b => b.name == boss).industryValue; }

	static string Remaining(Harness h) { return h.At<Text>(P + "Details/IndustryRemaining").text; }

	static string[] Children(Harness h, string path)
	{
		return h.At(path).transform.Cast<Transform>().Select(t => t.name).ToArray();
	}

	static List<BattlePlan> SavedPlans() { return PlayerSpecificData.LoadFromFile("Viper").battlePlans; }

	[Fact]
	public void PlansAreMadeLoadedRenamedReorderedAndDeleted()
	{
		using (Harness h = NewPilotInPlanner())
		{
			// A new plan "Alpha" with two bosses; each troop spends the chosen boss's industry.
			h.Do("type " + P + "PresetName Alpha");
			h.Do("click " + P + "Bosses/SimpleBoss");
			h.Do("click " + P + "Bosses/LaserBoss");
			Assert.Equal(new[] { "SimpleBoss", "LaserBoss" }, Children(h, P + "Chosen"));
			Assert.Equal(Industry("SimpleBoss").ToString(), Remaining(h));
			h.Do("click " + P + "LandUnits/AircraftLauncher");
			h.Do("click " + P + "DroneUnits/LaserChain");
			h.Do("click " + P + "SmartUnits/DiamondFormationAirplane");
			int left = Industry("SimpleBoss") - Cost("AircraftLauncher") - Cost("LaserChain") - Cost("DiamondFormationAirplane");
			Assert.Equal(left.ToString(), Remaining(h));

			// A unit that costs more than what remains is not added; a removed unit gives its cost back.
			Assert.True(Cost("WedgeFormation") > left);
			h.Do("click " + P + "SmartUnits/WedgeFormation");
			Assert.Equal(left.ToString(), Remaining(h));
			Assert.True(h.Shown(P + "SmartUnits/WedgeFormation"));
			h.Do("click " + P + "LandUnits/SimpleTurret");
			Assert.Equal((left - Cost("SimpleTurret")).ToString(), Remaining(h));
			h.Do("click " + P + "Details/LandTroops/SimpleTurret");
			Assert.Equal(left.ToString(), Remaining(h));
			Assert.True(h.Shown(P + "LandUnits/SimpleTurret"));

			h.Do("click " + P + "Chosen/LaserBoss");
			h.Do("click " + P + "SmartUnits/WedgeFormation");
			Assert.Equal((Industry("LaserBoss") - Cost("WedgeFormation")).ToString(), Remaining(h));
			h.Do("click " + P + "Save");
			BattlePlan saved = Assert.Single(SavedPlans());
			Assert.Equal("Alpha", saved.name);
			Assert.Equal(new[] { GameController.BossType.SimpleBoss, GameController.BossType.LaserBoss }, saved.bosses);
			Assert.Equal(new[] { Unit.DiamondFormationAirplane, Unit.AircraftLauncher, Unit.LaserChain }, saved.defenders[0].OrderBy(u => u));
			Assert.Equal(new[] { Unit.WedgeFormation }, saved.defenders[1]);

			// After a restart the plan is listed and loads; an edit and a switch of plan ask first.
			h.Restart();
			h.Do("click Canvas/MainMenu/BattlePlanner");
			Assert.Equal(new[] { "Alpha", "NewPreset" }, Children(h, P + "Presets"));
			h.Do("click " + P + "Presets/NewPreset");
			Assert.Empty(Children(h, P + "Chosen"));
			h.Do("click " + P + "Bosses/LaserBoss");
			h.Do("click " + P + "Presets/Alpha");
			Assert.True(h.Shown(P + "SaveDialogue"));
			h.Do("click " + P + "SaveDialogue/Discard");
			Assert.False(h.Shown(P + "SaveDialogue"));
			Assert.Equal(new[] { "SimpleBoss", "LaserBoss" }, Children(h, P + "Chosen"));
			Assert.Equal(left.ToString(), Remaining(h));
			Assert.Equal(new[] { "AircraftLauncher" }, Children(h, P + "Details/LandTroops"));
			Assert.Equal(new[] { "DiamondFormationAirplane" }, Children(h, P + "Details/SmartTroops"));
			Assert.Equal(new[] { "LaserChain" }, Children(h, P + "Details/DroneTroops"));
			h.Do("click " + P + "Chosen/LaserBoss");
			Assert.Equal(new[] { "WedgeFormation" }, Children(h, P + "Details/SmartTroops"));
			// Units of groups the planner does not offer leave no controls behind at the scene's root.
			Assert.DoesNotContain(Engine.Roots(), g => g.GetComponent<UnitImageController>() != null);

			// Renamed, reordered by dragging a tab and edited; leaving asks, and saving keeps one plan.
			h.Do("type " + P + "PresetName Bravo");
			h.Do("drag " + P + "Chosen/LaserBoss " + P + "Chosen/SimpleBoss");
			Assert.Equal(new[] { "LaserBoss", "SimpleBoss" }, Children(h, P + "Chosen"));
			h.Do("click " + P + "LandUnits/SimpleTurret");
			h.Do("click " + P + "Back");
			Assert.True(h.Shown(P + "SaveDialogue"));
			h.Do("click " + P + "SaveDialogue/Save");
			Assert.True(h.Shown("Canvas/MainMenu"));
			saved = Assert.Single(SavedPlans());
			Assert.Equal("Bravo", saved.name);
			Assert.Equal(new[] { GameController.BossType.LaserBoss, GameController.BossType.SimpleBoss }, saved.bosses);
			Assert.Equal(new[] { Unit.SimpleTurret, Unit.WedgeFormation }, saved.defenders[0].OrderBy(u => u));

			// With a plan saved, Multiplayer goes through without the warning.
			h.Do("click Canvas/MainMenu/Multiplayer");
			Assert.True(h.Shown("Canvas/MultiplayerMenu"));
			Assert.False(h.Shown(P + "NoPlanWarning"));

			// Deleted: gone from the list and the file.
			h.Restart();
			h.Do("click Canvas/MainMenu/BattlePlanner");
			Assert.Equal(new[] { "Bravo", "NewPreset" }, Children(h, P + "Presets"));
			h.Do("click " + P + "Delete");
			Assert.Equal(new[] { "1", "NewPreset" }, Children(h, P + "Presets"));
			Assert.Empty(SavedPlans());

			// A new unnamed preset skips the number a remaining preset still has.
			h.Do("click " + P + "Presets/NewPreset");
			h.Do("click " + P + "Presets/1");
			h.Do("click " + P + "Delete");
			h.Do("click " + P + "Presets/NewPreset");
			Assert.Equal(new[] { "2", "3", "NewPreset" }, Children(h, P + "Presets"));
		}
	}

	[Fact]
	public void DiscardedChangesStayOutOfThePlan()
	{
		using (Harness h = NewPilotInPlanner())
		{
			// With no plan saved, leaving without saving is not asked about again on return.
			h.Do("click " + P + "Bosses/SimpleBoss");
			h.Do("click " + P + "Back");
			h.Do("click " + P + "SaveDialogue/Discard");
			h.Do("click Canvas/MainMenu/BattlePlanner");
			Assert.False(h.Shown(P + "SaveDialogue"));
			Assert.Empty(Children(h, P + "Chosen"));

			// A troop added after saving and then discarded is not in the plan when it loads again.
			h.Do("click " + P + "Bosses/SimpleBoss");
			h.Do("click " + P + "Save");
			h.Do("click " + P + "SmartUnits/SimpleAirplane");
			h.Do("click " + P + "Back");
			h.Do("click " + P + "SaveDialogue/Discard");
			h.Do("click Canvas/MainMenu/BattlePlanner");
			Assert.Empty(Children(h, P + "Details/SmartTroops"));
			Assert.Equal(Industry("SimpleBoss").ToString(), Remaining(h));
		}
	}
}
