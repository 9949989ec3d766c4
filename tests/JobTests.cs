/*
 * Drives the game's scripts through Engine.Run and checks their results in fields, committed
 * texts, PlayerPrefs and the recorded Android calls. Each test starts from the constructor's reset
 * and loads a scene through Load, or a saved board through Board. It then acts by SendMessage,
 * toggle IsOn, EasyTouch drags and Input keys, running frames so that animations, coroutines and
 * pending loads finish. Engine objects and prefs are static and shared. xUnit makes a new instance
 * for each test, and the last test's scene is destroyed only when the next load's frame runs.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Each job through the scenes, as the engine stand-in runs them: buttons by their messages, toggles by
// IsOn, tiles through EasyTouch's touch, keys through Input, and frames.
public class JobTests
{
	/// <summary>
	/// These are cell values as Board writes them into chess: three MU1 in a line become MU2 in the
	/// merge test, and STONE is the stone man.
	/// </summary>
	const int MU1 = 1, MU2 = 2, MU3 = 3, STONE = 99;

	public JobTests()
	{
		// PlayerPrefs.Open is never called here, so Set writes no file and prefs live only in
		// memory, emptied for each test.
		PlayerPrefs.DeleteAll();
		AndroidJavaObject.Calls.Clear();
		UnityEngine.Random.seed = 7;
	}

	static T Root<T>() where T : Component => Engine.Objects.First(o => o.name == Engine.Scene).GetComponent<T>();

	/// <summary>
	/// Two frames are run: the first destroys the old scene, builds and wakes the new one and gives
	/// it Start and one Update; the second gives one more Update.
	/// </summary>
	static T Load<T>(string scene) where T : Component
	{
		Application.LoadLevelAsync(scene);
		Engine.Run(2);
		return Root<T>();
	}

	// A saved game of stone men but for the empty slot and the given cells (row, column, type), loaded as
	// Load game does, and started.
	static Game Board(int emptyRow, int emptyCol, params int[] cells)
	{
		// Board(2, 1, 2, 2, MU1) gives STONE everywhere but 0 at row 2 column 1 and MU1 at row 2
		// column 2; cells come in triples of row, column, type.
		int[,] chess = new int[6, 6];
		for (int i = 0; i < 6; i++) for (int j = 0; j < 6; j++) chess[i, j] = STONE;
		chess[emptyRow, emptyCol] = 0;
		for (int k = 0; k < cells.Length; k += 3) chess[cells[k], cells[k + 1]] = cells[k + 2];
		PlayerPrefsX.SetIntArray("TestArray", 6, chess);
		// These are only defaults: a test that sets TestArrayRema or TestArrayLevel first keeps
		// its value, as the game-over test does with 1 move.
		if (!PlayerPrefs.HasKey("TestArrayRema")) PlayerPrefs.SetInt("TestArrayRema", 300);
		if (!PlayerPrefs.HasKey("TestArrayLevel")) PlayerPrefs.SetInt("TestArrayLevel", 1);
		PlayerPrefs.SetInt("LoadGame", 1);
		Game game = Load<Game>("game");
		game.SendMessage("StartGame");
		Engine.Run(2);
		return game;
	}

	/// <summary>
	/// Drags from the tile's world position by dx, dy. A drag of 0, 0 is a tap, which the bomb and
	/// lightning tests use to pick a tile.
	/// </summary>
	static void Drag(int i, int j, float dx, float dy)
	{
		Vector3 p = Game.cells[i, j].transform.position;
		EasyTouch.Touch(Game.cells[i, j].gameObject, new Vector2(p.x, p.y), new Vector2(p.x + dx, p.y + dy));
	}

	/// <summary>
	/// Flips IsOn directly, raising OnToggle, without the shown-and-enabled check that the host's
	/// toggle command makes.
	/// </summary>
	static void Tap(tk2dUIToggleButton toggle) => toggle.IsOn = !toggle.IsOn;

	/// <summary>
	/// The flat index k is row * 6 + column: 3 is row 0 column 3, and 7 is row 1 column 1.
	/// </summary>
	static int[] Empty(Game game) => Enumerable.Range(0, 36).Where(k => game.board.chess[k / 6, k % 6] == 0).ToArray();

	[Fact]
	public void MainMenuPlaysMusicPerSettingShowsNewAndLoadOpensHelpAndAsksToLeave()
	{
		// IsSound reads inverted: 1 keeps the music off and 0 plays it, as the two loads check.
		PlayerPrefs.SetInt("IsSound", 1);
		Assert.False(Load<MainSceneScript>("Main").audio.isPlaying);
		PlayerPrefs.SetInt("IsSound", 0);
		MainSceneScript main = Load<MainSceneScript>("Main");
		Assert.True(main.audio.isPlaying);
		Assert.False(main.StartObject.activeSelf);
		main.SendMessage("OnPlayClick");
		Assert.True(main.StartObject.activeSelf && main.NewObject.activeSelf);
		Assert.False(main.LoadObject.activeSelf || main.StartBtn.activeSelf);
		Input.Press(KeyCode.Escape);
		Engine.Run(1);
		Assert.Equal(new[] { "sendHandlerMessage(3)" }, AndroidJavaObject.Calls);
		main.SendMessage("OnHelpClick");
		Engine.Run(2);
		Assert.Equal("Help", Engine.Scene);
	}

	[Fact]
	public void LoadingPassesThroughToTheNamedScene()
	{
		// LoadingScene passes through Loading: one frame shows it at 0%, and the next frame builds
		// Help.
		Globe.LoadingScene("Help");
		Engine.Run(1);
		Assert.Equal("Loading", Engine.Scene);
		Assert.Equal("0%", Root<LoadingScript>().progressText.shown);
		Engine.Run(1);
		Assert.Equal("Help", Engine.Scene);
	}

	[Fact]
	public void HelpPagesForwardAndBackHidingButtonsAtTheEndsThenBackToMain()
	{
		HelpScript help = Load<HelpScript>("Help");
		Assert.Equal("1", help.helpSprite.spriteName);
		Assert.False(help.preBtn.gameObject.activeSelf);
		help.SendMessage("nextButton");
		Assert.Equal("2", help.helpSprite.spriteName);
		Assert.False(help.nextBtn.gameObject.activeSelf);
		Assert.True(help.preBtn.gameObject.activeSelf);
		help.SendMessage("preButton");
		Assert.Equal("1", help.helpSprite.spriteName);
		Assert.True(help.nextBtn.gameObject.activeSelf && !help.preBtn.gameObject.activeSelf);
		help.SendMessage("fanHui");
		Engine.Run(2);
		Assert.Equal("Main", Engine.Scene);
	}

	[Fact]
	public void NewGameDealsThirtyFiveTilesWithoutStoneMenAndStartClearsMatches()
	{
		Game game = Load<Game>("game");
		// The new deal has one empty slot and no STONE. The NotEmpty check relies on the deal that
		// seed 7 gives holding a match.
		Assert.Single(Empty(game));
		Assert.DoesNotContain(STONE, game.board.chess.Cast<int>());
		Assert.Equal(35, Game.cells.Cast<tk2dSprite>().Count(c => c != null));
		Assert.NotEmpty(game.board.chessToCells());
		game.SendMessage("StartGame");
		Engine.Run(300);
		Assert.Empty(game.board.chessToCells());
		Assert.Single(Empty(game));
		Assert.True(game.scoreInt > 0);
		Assert.Equal(35, Game.cells.Cast<tk2dSprite>().Count(c => c != null));
	}

	[Fact]
	public void SlideMovesTheLineForAMoveOnlyPastSixtySixPixels()
	{
		Game game = Board(2, 1, 2, 2, MU1);
		// A 65-pixel drag returns the tile to its pose with no move spent. A 66-pixel drag moves
		// the MU1 into the empty slot, spends a move (300 to 299) and commits the new count.
		Drag(2, 2, -65, 0);
		Engine.Run(30);
		Assert.Equal((MU1, 300), (game.board.chess[2, 2], game.remaInt));
		Assert.Equal(Game.poses[2, 2], Game.cells[2, 2].transform.position);
		Drag(2, 2, -66, 0);
		Engine.Run(30);
		Assert.Equal((MU1, 0, 299), (game.board.chess[2, 1], game.board.chess[2, 2], game.remaInt));
		Assert.Equal(Game.poses[2, 1], Game.cells[2, 1].transform.position);
		Assert.Equal("299", game.remaText.shown);
	}

	[Fact]
	public void MergeMakesTheNextTileOnTheDraggedLinePaysAndLevelsUp()
	{
		PlayerPrefs.SetFloat("TestArrayprogress", 19f);
		// Sliding (0, 3) left to (0, 2) lines up three MU1 in row 0, which become MU2 where the
		// tile landed. The slot it left, index 3, ends as the only empty one, and no move is
		// spent.
		Game game = Board(0, 2, 0, 0, MU1, 0, 1, MU1, 0, 3, MU1, 1, 3, MU1);
		Drag(0, 3, -110, 0);
		Engine.Run(30);
		Assert.Equal(MU2, game.board.chess[0, 2]);
		Assert.Equal(new[] { 3 }, Empty(game));
		Assert.Equal((3, 300, 2), (game.scoreInt, game.remaInt, game.levelInt));
		Assert.Equal(2f / 40f, game.progressBar.Value);
		Assert.True(game.levelUpEff.activeSelf);
		Engine.Run(60);
		Assert.False(game.levelUpEff.activeSelf);
	}

	[Fact]
	public void BombArmsOnlyWithABombLeftAndRemovesAnyTileButAStoneMan()
	{
		PlayerPrefs.SetInt("ZhanChe", 1);
		Game game = Board(0, 0, 1, 1, MU1);
		// IsOn false means armed. The scene sets this toggle on and a tap turns it off; touching a
		// STONE turns it back on with the bomb kept. With no bomb left, a tap leaves it on.
		Tap(game.zhanche);
		Assert.False(game.zhanche.IsOn);
		Drag(2, 2, 0, 0);
		Assert.True(game.zhanche.IsOn);
		Tap(game.zhanche);
		Drag(1, 1, 0, 0);
		Engine.Run(60);
		Assert.Equal((1, STONE), (game.scoreInt, game.board.chess[1, 1]));
		Assert.Equal(0, PlayerPrefs.GetInt("ZhanChe"));
		Assert.Equal("0", game.zhancheText.shown);
		Tap(game.zhanche);
		Assert.True(game.zhanche.IsOn);
	}

	[Fact]
	public void LightningRemovesOnlyAStoneMan()
	{
		PlayerPrefs.SetInt("KillShiRen", 1);
		Game game = Board(0, 0, 1, 1, MU1);
		// The lightning refuses a non-stone tile: it disarms, scores nothing and keeps the MU1.
		// Then a STONE at (2, 2) is removed for 1 point and the charge.
		Tap(game.killsr);
		Drag(1, 1, 0, 0);
		Engine.Run(30);
		Assert.True(game.killsr.IsOn);
		Assert.Equal((0, MU1), (game.scoreInt, game.board.chess[1, 1]));
		Tap(game.killsr);
		Drag(2, 2, 0, 0);
		Engine.Run(60);
		Assert.Equal((1, 0), (game.scoreInt, PlayerPrefs.GetInt("KillShiRen")));
		Assert.True(game.killsr.IsOn);
	}

	[Fact]
	public void PauseBlocksTouchAndResumeReloadsCountsAndSoundToggleStoresTheSetting()
	{
		Game game = Board(2, 1, 2, 2, MU1);
		// The pause panel blocks the drag and hides the bomb toggle; closing it rereads the bomb
		// count from prefs, here 5.
		Tap(game.pauseButton);
		Assert.True(game.puaseGameObject.activeSelf);
		Assert.False(game.zhanche.gameObject.activeSelf);
		Drag(2, 2, -110, 0);
		Engine.Run(30);
		Assert.Equal(MU1, game.board.chess[2, 2]);
		PlayerPrefs.SetInt("ZhanChe", 5);
		game.SendMessage("fanPause");
		Assert.False(game.puaseGameObject.activeSelf);
		Assert.Equal("5", game.zhancheText.shown);
		// soundButton starts off, so the first tap stores IsSound 1 and stops the music, and the
		// second stores 0 and plays it.
		Tap(game.soundButton);
		Assert.Equal((1, false), (PlayerPrefs.GetInt("IsSound"), game.audio.isPlaying));
		Tap(game.soundButton);
		Assert.Equal((0, true), (PlayerPrefs.GetInt("IsSound"), game.audio.isPlaying));
	}

	[Fact]
	public void ShopSellsForCrystalsAndShowsTheCountOnEachOpening()
	{
		PlayerPrefs.SetInt("ShuiJing", 300);
		Game game = Board(2, 1);
		game.SendMessage("openShop");
		Engine.Run(1);
		ShopScript shop = game.Shop.GetComponent<ShopScript>();
		Assert.Equal("300", shop.lvText.shown);
		// With 300 crystals ButtonShi buys nothing, while ButtonChe spends all 300 for 3 bombs and
		// updates both texts; reopening shows the count anew.
		shop.SendMessage("ButtonShi");
		Assert.Equal((300, 0), (PlayerPrefs.GetInt("ShuiJing"), PlayerPrefs.GetInt("KillShiRen")));
		shop.SendMessage("ButtonChe");
		Assert.Equal((0, 3), (PlayerPrefs.GetInt("ShuiJing"), PlayerPrefs.GetInt("ZhanChe")));
		Assert.Equal(("0", "3"), (shop.lvText.shown, game.zhancheText.shown));
		shop.SendMessage("ExitShop");
		Assert.False(game.Shop.activeSelf);
		Assert.True(game.pauseButton.enabled);
		PlayerPrefs.SetInt("ShuiJing", 600);
		game.SendMessage("openShop");
		Engine.Run(1);
		Assert.Equal("600", shop.lvText.shown);
	}

	[Fact]
	public void InAppPanelSellsMovesAndTheShiRenSettingOnceAndCrystalPacksOnlyWhenPaid()
	{
		PlayerPrefs.SetInt("ShuiJing", 3800);
		Game game = Board(2, 1);
		game.SendMessage("neiGou");
		NeiGou panel = game.NeiGou.GetComponent<NeiGou>();
		// ButtonR50 trades 300 crystals for 10 moves. ButtonS50 takes the remaining 3500 for the
		// ShiRen setting and, once it is owned, takes nothing the second time.
		panel.SendMessage("ButtonR50");
		Assert.Equal((310, 3500), (game.remaInt, PlayerPrefs.GetInt("ShuiJing")));
		panel.SendMessage("ButtonS50");
		Assert.Equal((1, 0), (PlayerPrefs.GetInt("ShiRen"), PlayerPrefs.GetInt("ShuiJing")));
		// Button6 only records buyItem(green1); crystals change when TestAndroid reports GOLD2,
		// giving 5000 from 0 in both texts.
		panel.SendMessage("Button6");
		Engine.Run(30);
		Assert.Equal(new[] { "buyItem(green1)" }, AndroidJavaObject.Calls);
		Assert.Equal(0, PlayerPrefs.GetInt("ShuiJing"));
		panel.TestAndroid(NeiGou.GOLD2);
		Assert.Equal(("5000", "5000"), (panel.ShuijingText.shown, game.shuijingText.shown));
		panel.SendMessage("ButtonS50");
		Assert.Equal(5000, PlayerPrefs.GetInt("ShuiJing"));
	}

	[Fact]
	public void GameOverAtNoMovesPaysOutAsksForARatingOnceAndRestartsOrQuits()
	{
		PlayerPrefs.SetInt("ShuiJing", 300);
		PlayerPrefs.SetInt("TestArrayRema", 1);
		// The shop purchase drops crystals from 300 to 0, so the payout shows alone: the last move
		// ends the game, pays 3 and asks for a rating once.
		Game game = Board(2, 1, 2, 2, MU1);
		game.SendMessage("openShop");
		game.Shop.SendMessage("ButtonChe");
		game.Shop.SendMessage("ExitShop");
		Drag(2, 2, -110, 0);
		Engine.Run(30);
		Assert.True(game.Over.activeSelf);
		Assert.Equal(("3", 3), (game.overLvText.shown, PlayerPrefs.GetInt("ShuiJing")));
		Assert.Equal(new[] { "sendHandlerMessage(4)" }, AndroidJavaObject.Calls);
		game.SendMessage("reStartGame");
		Engine.Run(30);
		// The new board's init leaves one handler a toggle.
		FieldInfo onToggle = typeof(tk2dUIToggleButton).GetField("OnToggle", BindingFlags.NonPublic | BindingFlags.Instance);
		Assert.Single(((System.Delegate)onToggle.GetValue(game.pauseButton)).GetInvocationList());
		Assert.False(game.Over.activeSelf);
		Assert.Equal(300, game.remaInt);
		Assert.Equal(35, Game.cells.Cast<tk2dSprite>().Count(c => c != null));
		// Both counts being 35 shows that the restart left no old tiles alive.
		Assert.Equal(35, GameObject.FindGameObjectsWithTag("gameobj").Length);
		game.SendMessage("OverQuit");
		Engine.Run(2);
		Assert.Equal(("Main", 0), (Engine.Scene, PlayerPrefs.GetInt("GameData")));
		Assert.Single(AndroidJavaObject.Calls);
	}

	[Fact]
	public void SavedGameComesBackFromTheMenuAndFromHelp()
	{
		PlayerPrefs.SetInt("TestArrayScore", 5);
		PlayerPrefs.SetInt("TestArrayLevel", 2);
		PlayerPrefs.SetFloat("TestArrayprogress", 8f);
		// Preset score 5, level 2 and progress 8, plus one move, give the state that is checked
		// after each return. 0.2 is 8 of the 40 that the merge test shows at level 2.
		Game game = Board(2, 1, 2, 2, MU1);
		Drag(2, 2, -110, 0);
		Engine.Run(30);
		int[,] chess = (int[,])game.board.chess.Clone();
		game.SendMessage("puaseFanHui");
		Engine.Run(2);
		MainSceneScript main = Root<MainSceneScript>();
		main.SendMessage("OnPlayClick");
		Assert.True(main.LoadObject.activeSelf);
		main.SendMessage("OnLoadBtnClick");
		Engine.Run(2);
		// The second pass confirms that Help returns to the game scene it was opened from, with
		// the board unchanged.
		for (int back = 0; back < 2; back++)
		{
			game = Root<Game>();
			Assert.Equal(chess, game.board.chess);
			Assert.Equal((5, 299, 2, 0.2f), (game.scoreInt, game.remaInt, game.levelInt, game.progressBar.Value));
			Assert.Equal(35, Game.cells.Cast<tk2dSprite>().Count(c => c != null));
			game.SendMessage("toHelp");
			Engine.Run(2);
			Root<HelpScript>().SendMessage("fanHui");
			Engine.Run(2);
		}
	}

	[Fact]
	public void TutorialKeysTintAndAnimateTheSpriteAndTheEffectHidesAfterItsTime()
	{
		GameObject sprite = Load<TestSprite>("Tutorial").gameObject;
		tk2dSpriteAnimator anim = sprite.GetComponent<tk2dSpriteAnimator>();
		string After(KeyCode key, int frames)
		{
			Input.Press(key);
			Engine.Run(frames);
			return anim.CurrentClip.name;
		}
		Assert.Equal("hit", After(KeyCode.A, 1));
		Assert.Equal(Color.red, sprite.GetComponent<tk2dSprite>().color);
		Assert.Equal("idle", After(KeyCode.S, 2));
		Assert.Equal(Color.white, sprite.GetComponent<tk2dSprite>().color);
		Assert.Equal("walk", After(KeyCode.D, 1));
		Assert.Equal("walk", After(KeyCode.A, 3));
		Assert.Equal("idle", After(KeyCode.W, 1));
		EfftScript effect = Engine.Objects.Select(o => o.GetComponent<EfftScript>()).First(e => e != null);
		EfftScript[] effects = { effect, (EfftScript)Object.Instantiate(effect, Vector3.zero, Quaternion.identity) };
		Engine.Run(1);
		// Each counts its own time, ActiveTimes (5 s) for 0, and shows again for the next call's seconds.
		foreach (int seconds in new[] { 0, 2 })
		{
			foreach (EfftScript e in effects) e.SendMessage("toActive", seconds);
			// toActive(0) gives 5 s, 150 frames: shown at 140 and hidden by 160. toActive(2) gives
			// 60 frames: shown at 50 and hidden by 70.
			Engine.Run((seconds > 0 ? seconds : 5) * 30 - 10);
			Assert.True(effects.All(e => e.gameObject.activeSelf));
			Engine.Run(20);
			Assert.False(effects.Any(e => e.gameObject.activeSelf));
		}
	}

	[Fact]
	public void ShiRenSettingMakesStoneMenRarer()
	{
		MethodInfo draw = typeof(Game).GetMethod("getRandomCellType", BindingFlags.NonPublic | BindingFlags.Instance);
		int[] stones = new int[2];
		for (int shiRen = 0; shiRen < 2; shiRen++)
		{
			PlayerPrefs.SetInt("ShiRen", shiRen);
			Game game = Load<Game>("game");
			// Reseeding after each load gives both settings the same random sequence, so only
			// ShiRen changes the STONE count over 9000 draws.
			UnityEngine.Random.seed = 3;
			for (int k = 0; k < 9000; k++) if ((int)draw.Invoke(game, null) == STONE) stones[shiRen]++;
		}
		Assert.True(stones[1] < stones[0], stones[1] + " with the setting, " + stones[0] + " without");
	}

	[Fact]
	public void ChainLeavesTheEmptySlotWhereItWasCarried()
	{
		// Carrying the MU1 into (2, 0) starts a chain that ends with MU3 at (0, 0). 200 frames let
		// it finish, and index 7 is row 1 column 1, matching NullPosIndex.
		Game game = Board(2, 0, 0, 0, MU1, 1, 0, MU1, 2, 1, MU1, 0, 1, MU2, 0, 2, MU2);
		Drag(2, 1, -110, 0);
		Engine.Run(200);
		Assert.Equal(MU3, game.board.chess[0, 0]);
		Assert.Equal(new[] { 7 }, Empty(game));
		Assert.Equal((1, 1), (game.board.NullPosIndex.i, game.board.NullPosIndex.j));
	}
}
