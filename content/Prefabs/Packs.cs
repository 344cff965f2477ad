// settings_packs: the packs of the build (BAG_PackSelectDataProvider), each with its pack file under
// content/Resources/Packs; the art and stage prefabs of each pack come from the pack select content.

namespace BagIt.Content
{
	public static partial class Prefabs
	{
		static readonly string[] packNames = { "Standard", "Rampage", "Puzzle", "UltimateBagger", "EndlessRampage", "PowerSurge", "Frankenfizzy", "BalancedBreakfast" };

		// Filled by the pack select content (icons, art, shift select stage).
		static partial void FillPackData(PackData pack);

		static void RegisterPacks()
		{
			Register("settings_packs", go =>
			{
				BAG_PackSelectDataProvider packs = go.AddComponent<BAG_PackSelectDataProvider>();
				packs.shiftPacks = System.Array.ConvertAll(packNames, Pack);
				packs.frenzyPack = Pack("Frenzy");
			});
		}

		static PackData Pack(string name)
		{
			PackData pack = new PackData();
			pack.name = name;
			pack.maxBuildType = HVBuildType.Publish;
			pack.packTextFile = Kit.Text("Packs/" + name);
			pack.unlockMessage = "Unlock.Pack." + name;
			FillPackData(pack);
			return pack;
		}
	}
}
