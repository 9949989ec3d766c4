/*
 * Runs a 6x6 sliding-tile puzzle in which one slot stays empty, a drag slides the line of tiles
 * between the touched tile and that slot, and each committed move spends one unit of remaInt.
 * After every drag, checkAndRemove asks the Board for groups. removeList sends each group's
 * sprites to a target cell and may spawn a merged piece there. removeObjectCallBack counts the
 * removals down and then calls addNewObject to drop new pieces into emptied columns; Update
 * animates them and calls checkAndRemove again, so cascades repeat until no group comes back. The
 * static cells array and board.chess must change together on every move, removal and drop. Two
 * armed tools, toushi and killshiren, replace dragging with a tap that removes one cell, and
 * counters and the board are kept in PlayerPrefs so games can be saved, resumed and rewarded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Game : MonoBehaviour
{
	/// <summary>
	/// Whether effect sounds and music play; checked before each effect sound.
	/// </summary>
	private bool IsSound = false;
	/// <summary>
	/// Set from the ShiRen pref; when true, getRandomCellType keeps a rolled STREN less often.
	/// </summary>
	private bool ShiRen50;

	public static List<GameObject> gameObjects;

	/// <summary>
	/// World position of each cell, indexed [row, column]; filled once by initPos and read by every
	/// placement and animation.
	/// </summary>
	public static Vector3[,] poses = new Vector3[6, 6];
	/// <summary>
	/// Sprite in each cell, same indexing as poses; null marks the empty slot or a cell removeList
	/// emptied until addNewObject refills it. Kept in step with board.chess.
	/// </summary>
	public static tk2dSprite[,] cells = new tk2dSprite[6, 6];

	public Board board;
	public Transform boardAn;
	
	/// <summary>
	/// Cell pitch in world units, and also the full drag distance of one slide, since drag offsets
	/// taken from screen positions are clamped to it.
	/// </summary>
	public const float CELLWH = 110f;
	
	/// <summary>
	/// Screen point where the current touch began; reset to initV2Pos (zero) after each drag, and a
	/// zero value is read as no drag in progress.
	/// </summary>
	private Vector2 startPos;
	private Vector3 startPos3;
	
	private Vector2 debugIndex;
	private Vector2 debugNullIndex;
	private int[,] GameBoard = new int[6, 6];
	private GameObject gameCell;
	private Vector2 dragPos;
	private Vector2 initV2Pos;
	/// <summary>
	/// Direction chosen on the first drag event and kept until On_DragEnd resets it to MOVE_NONE.
	/// </summary>
	private MoveType curMoveType;
	private bool canBeMoved;
	/// <summary>
	/// Sprites that slide together during a drag and their positions when it began; offsets are
	/// applied to these snapshots, not accumulated.
	/// </summary>
	private tk2dSprite[] moveObject;
	private Vector3[] moveObjPos;
	private Cell gameComCell;
	
	/// <summary>
	/// Falling pieces built by addNewObject and advanced each frame by Update.
	/// </summary>
	private ArrayList MoveDownObject;
	
	private PosIndex NullPosIndex;
	/// <summary>
	/// updateNewObject means falling pieces still need animating; updatedCheck asks Update to run
	/// checkAndRemove on a later frame.
	/// </summary>
	private bool updateNewObject = false;
	private bool updatedCheck = false;
	/// <summary>
	/// Cleared while removals and drops run, so no drag can start mid-animation.
	/// </summary>
	private bool canTouch = true;
	
	/// <summary>
	/// Row (for left or right moves) or column (for up or down moves) of the line that just slid,
	/// with -1 in the other component; removeList uses it to choose a target cell.
	/// </summary>
	private PosIndex appearIndex;
	private MoveType overMoveType;
	/// <summary>
	/// True only between a committed slide and the end of the checkAndRemove that follows it.
	/// </summary>
	private bool touchMoveFlag = false;
	
	private bool removeObjectMoveOver = false;
	private ArrayList removeObjectMoveLists;
	/// <summary>
	/// Removals still waiting for removeObjectCallBack; when it reaches zero the refill starts.
	/// </summary>
	private int removeObjectCount = 0;

	public GameObject levelUpEff;
	public GameObject levelUpEffcenter;
	private bool isPause = false;
	
	/// <summary>
	/// Time.timeScale saved by pauseGame so it can be restored.
	/// </summary>
	private float timescale = 0f;

	public tk2dTextMesh scoreText;
	public tk2dTextMesh levelText;
	public tk2dTextMesh remaText;
	
	public int scoreInt;
	public int levelInt;
	public int remaInt;

	public tk2dSprite cellNullBG;
	public tk2dSpriteAnimator AnimSprite;
	/// <summary>
	/// Also the REN keep-roll range, the moves added by addRema and the divisor for end-of-game
	/// tool bonuses.
	/// </summary>
	private const int TYPE_MIN_COUNT = 10;

	public tk2dUIToggleButton zhanche;
	public tk2dUIToggleButton killsr;
	public tk2dUIToggleButton pauseButton;
	
	/// <summary>
	/// Armed state of the two tap tools; at most one is armed, since each toggle handler refuses
	/// while the other is set.
	/// </summary>
	private bool toushi = false;
	private bool killshiren = false;
	
	private GameObject killObject;
	
	private int zhancheCount;
	private int killshirenCount;
	private int shuijingCount;
	private int shengjiCount = 0;

	public tk2dTextMesh zhancheText;
	public tk2dTextMesh killshirenText;
	public tk2dTextMesh shuijingText;
	public tk2dTextMesh shengjiText;

	public tk2dUIProgressBar progressBar;
	private float progressBarValue;
	/// <summary>
	/// Progress points needed per level, multiplied by the current level.
	/// </summary>
	public int PROGRESS_L = 20;
	public float LEVEL_UP_ANIM_TIME = 2f;
	/// <summary>
	/// Seconds left for the level-up effects; Update counts it down.
	/// </summary>
	private float levelUpTime;
	
	/// <summary>
	/// Candidate types for random draws; STREN and REN are the last two entries, which re-rolls
	/// leave out.
	/// </summary>
	private ArrayList randomCellTypes;
	
	bool isInitOver = false;
	public GameObject puaseGameObject;
	public GameObject shengjiGameObject;

	public tk2dUIToggleButton soundButton;

	public GameObject NeiGou;

	void Awake()
	{
	}

	void Start()
	{
		Screen.orientation = ScreenOrientation.Portrait;

		isInitOver = false;
		// poses must exist before any sprite is placed, and the type list before any random draw.
		initPos();
		initRandomCellTypeList();
		
		// Load游戏
		int loadGame = PlayerPrefs.GetInt("LoadGame");
		// A LoadGame of 0, also what an unwritten key returns, starts a new game.
		if (loadGame == 0)
		{
			// 开始新游戏
			addGameObjects();
		}
		else{
			// Load游戏
			
			int[,] savedBoard = PlayerPrefsX.GetIntArray ("TestArray", 6);
			Debug.Log(savedBoard);
			
			// An empty saved array falls back to a new game; otherwise the flag is cleared so the
			// next launch starts fresh unless it is set again.
			if(savedBoard.Length>0)
			{
				loadGameData("TestArray");
				PlayerPrefs.SetInt ("LoadGame",0);
			}
			else{
				addGameObjects();
			}
			
		}


		isInitOver = true;
	}

	/// <summary>
	/// Resets per-game state and UI; called by addGameObjects and loadGameData, and a load then
	/// overwrites the score, moves and level set here.
	/// </summary>
	void init()
	{
		IsOver = false;
		IsShop = false;
		overLvCount = 0;
		overZhanCheCount = 0;
		overShiRenCount = 0;
		
		OverIsActive = false;

		// Tools and pause stay disabled and the start panel shows until StartGame.
		IsStartGame = false;
		zhanche.enabled = false;
		killsr.enabled = false;
		pauseButton.enabled = false;
		
		levelUpEff.SetActive(false);
		levelUpEffcenter.SetActive(false);

		StartCon.SetActive (true);
		isPause = true;
		
		shengjiCount = 0;
		
		changeText(scoreText, 0);
		scoreInt = 0;

		levelInt = 1;
		remaInt = 300;

		// Tool and crystal counts persist across games, so they are read back rather than reset.
		zhancheCount = PlayerPrefs.GetInt("ZhanChe");
		killshirenCount = PlayerPrefs.GetInt("KillShiRen");
		shuijingCount = PlayerPrefs.GetInt ("ShuiJing");
		
		changeText(levelText, levelInt);
		changeText(remaText, remaInt);
		
		changeText(zhancheText, zhancheCount);
		changeText(shuijingText, shuijingCount);
		changeText(killshirenText, killshirenCount);
		
		int issound = PlayerPrefs.GetInt("IsSound");
		
		// 0 means sound on, so a player who never changed the setting hears sound; onSoundToggle
		// writes the same encoding.
		if(issound==0)
		{
			IsSound = true;
			audio.Play();
			tk2dUIAudioManager.Instance.setIsSound(true);
		}
		else{
			IsSound = false;
			tk2dUIAudioManager.Instance.setIsSound(false);
		}

		int shiren = PlayerPrefs.GetInt("ShiRen");
		if(shiren==0)
		{
			ShiRen50 = false;
		}
		else{
			ShiRen50 = true;
		}

		initV2Pos = new Vector2(0f, 0f);
		curMoveType = MoveType.MOVE_NONE;
		overMoveType = MoveType.MOVE_NONE;
		canBeMoved = false;
		touchMoveFlag = false;
		updateNewObject = false;
		canTouch = true;
		appearIndex = new PosIndex(-1, -1);

		
		removeObjectMoveOver = false;
		removeObjectCount = 0;

		isPause = false;
		toushi = false;

		// Removing each handler before adding it keeps a single subscription when init runs again
		// on restart or load.
		zhanche.OnToggle -= onZhancheToggle;
		zhanche.OnToggle += onZhancheToggle;
		killsr.OnToggle -= onKillsrToggle;
		killsr.OnToggle += onKillsrToggle;
		
		pauseButton.OnToggle -= onPauseToggle;
		pauseButton.OnToggle += onPauseToggle;
		soundButton.IsOn = (!IsSound);
		soundButton.OnToggle -= onSoundToggle;
		soundButton.OnToggle += onSoundToggle;
		killObject = null;
		AnimSprite.gameObject.SetActive(false);
		progressBarValue = 0f;
		updateProgressBar();
		levelUpTime = 0f;
	}
	
	private void initRandomCellTypeList(){
		randomCellTypes = new ArrayList();
		randomCellTypes.Add((int)CellType.CELL_TYPE_S1);
		randomCellTypes.Add((int)CellType.CELL_TYPE_S2);
		randomCellTypes.Add((int)CellType.CELL_TYPE_S3);
		randomCellTypes.Add((int)CellType.CELL_TYPE_MU1);
		randomCellTypes.Add((int)CellType.CELL_TYPE_MU2);
		randomCellTypes.Add((int)CellType.CELL_TYPE_MU3);
		randomCellTypes.Add((int)CellType.CELL_TYPE_SHUIJING);
		randomCellTypes.Add((int)CellType.CELL_TYPE_STREN);
		randomCellTypes.Add((int)CellType.CELL_TYPE_REN);
	}
	
	/// <summary>
	/// Draws a type from randomCellTypes and may replace a rare one. A re-roll uses Range(0,
	/// listCount-2), indices 0 to 6, which leaves out STREN and REN, so a replaced draw is never
	/// rare. With 9 entries, REN survives with odds 1/9 × 1/10 = 1/90 and STREN with 1/9 × 1/8 =
	/// 1/72, or 1/180 with ShiRen50. Returns 0 if the list was never built.
	/// </summary>
	private int getRandomCellType(){
		if(randomCellTypes!=null){
			int listCount = randomCellTypes.Count;
			int index = UnityEngine.Random.Range(0, listCount);
			CellType returnCellType = (CellType) ((int)randomCellTypes[index]);
			if(returnCellType == CellType.CELL_TYPE_STREN){
				// With the ShiRen50 setting on, STREN is kept only on a 1-in-20 roll. With it
				// off, STREN is kept only on a 1-in-8 roll.
				if(returnCellType == CellType.CELL_TYPE_STREN && ShiRen50){
					int typeStrenMin = UnityEngine.Random.Range(0, 20);
					if(typeStrenMin != 0){
						index = UnityEngine.Random.Range(0, listCount-2);
						returnCellType = (CellType) ((int)randomCellTypes[index]);
					}
				}else{
					int typeStrenMin = UnityEngine.Random.Range(0, 8);
					if(typeStrenMin != 0){
						index = UnityEngine.Random.Range(0, listCount-2);
						returnCellType = (CellType) ((int)randomCellTypes[index]);
					}				
				}

			}
			// REN is kept only when the roll hits 0 out of TYPE_MIN_COUNT.
			if(returnCellType == CellType.CELL_TYPE_REN){
				int typeStrenMin = UnityEngine.Random.Range(0, TYPE_MIN_COUNT);
				if(typeStrenMin > 0){
					index = UnityEngine.Random.Range(0, listCount-2);
					returnCellType = (CellType) ((int)randomCellTypes[index]);
				}	
			}
			return (int)returnCellType;
		}
		return 0;
	}

	/// <summary>
	/// Shows progressBarValue over PROGRESS_L times the level: at level 2 with the default 20, 40
	/// points fill the bar. On reaching 1 the surplus is dropped, the level rises and the effects
	/// show for LEVEL_UP_ANIM_TIME seconds, after which Update hides them.
	/// </summary>
	private void updateProgressBar(){
		float value = progressBarValue / (PROGRESS_L * levelInt);
		progressBar.Value = value;
		if(value >= 1f){
			progressBarValue = 0f;
			levelInt ++;
			changeText(levelText,levelInt);
			progressBar.Value = 0f;
			
			levelUpEffcenter.SetActive(true);
			levelUpEff.SetActive(true);
			levelUpTime = LEVEL_UP_ANIM_TIME;
			if(IsSound){
				UpLevelAudio.Play();
			}
		}
	}
	
	/// <summary>
	/// Saves the board before the scene changes so the game can be resumed.
	/// </summary>
	public void toHelp()
	{
		PlayerPrefs.SetInt("GameHelp",1);
		saveGameData("TestArray");
		audio.Stop();
		Globe.LoadingScene("Help");
	}
	
	/// <summary>
	/// Refreshes counters from PlayerPrefs, where other screens may have changed them, then goes
	/// through the pause-button path.
	/// </summary>
	public void fanPause(){
		zhancheCount = PlayerPrefs.GetInt("ZhanChe");
		killshirenCount = PlayerPrefs.GetInt("KillShiRen");
		shuijingCount = PlayerPrefs.GetInt ("ShuiJing");
		
		changeText(remaText, remaInt);
		changeText(zhancheText, zhancheCount);
		changeText(shuijingText, shuijingCount);
		changeText(killshirenText, killshirenCount);
		
		onPauseToggle(pauseButton);
	}
	
	/// <summary>
	/// Flips isPause only when the game has started and the button reads as on; otherwise the
	/// button is set back to on and nothing else changes. Before flipping, it disarms any armed
	/// tool by setting that tool's button on. When leaving pause, it reloads tool and crystal
	/// counts from PlayerPrefs. Tool buttons are hidden while paused and the pause panel is shown.
	/// </summary>
	private void onPauseToggle(tk2dUIToggleButton button){
		if(!IsStartGame){
			button.IsOn = true;
			return;
		}
		
		if(!button.IsOn){
			button.IsOn = true;
			return;
		}
		
		if(toushi){
			zhanche.IsOn = true;
		}
		if (killshiren){
			killsr.IsOn = true;
		}
		
		if(isPause){
			zhancheCount = PlayerPrefs.GetInt("ZhanChe");
			killshirenCount = PlayerPrefs.GetInt("KillShiRen");
			shuijingCount = PlayerPrefs.GetInt ("ShuiJing");
			
			changeText(remaText, remaInt);
			changeText(zhancheText, zhancheCount);
			changeText(shuijingText, shuijingCount);
			changeText(killshirenText, killshirenCount);
		}
		isPause = !isPause;
		zhanche.gameObject.SetActive(!isPause);
		killsr.gameObject.SetActive(!isPause);
		puaseGameObject.SetActive(isPause);
	}
	
	/// <summary>
	/// Button on means muted; the pref stores 1 for muted and 0 for sound.
	/// </summary>
	private void onSoundToggle(tk2dUIToggleButton button){
		if (soundButton.IsOn){
			PlayerPrefs.SetInt ("IsSound",1);
			
			IsSound = false;
			audio.Stop();
		}else{
			PlayerPrefs.SetInt ("IsSound",0);
			
			IsSound  =true;
			audio.Play();
		}
		tk2dUIAudioManager.Instance.setIsSound(IsSound);
	}

	/// <summary>
	/// Arms toushi when the button is switched off. It refuses, by forcing the button back on,
	/// before the game starts, while paused, with no charges, or while killshiren is armed.
	/// </summary>
	private void onZhancheToggle(tk2dUIToggleButton button){
		if(!IsStartGame){
			button.IsOn = true;
			return;
		}
		if(isPause){
			button.IsOn = true;
			return;
		}
		
		if(zhancheCount == 0){
			button.IsOn = true;
			return;
		}
		if(killshiren){
			button.IsOn = true;
			return;
		}
		toushi = !button.IsOn;
	}
	
	/// <summary>
	/// Same as onZhancheToggle for killshiren, refusing while toushi is armed.
	/// </summary>
	private void onKillsrToggle(tk2dUIToggleButton button){
		if(!IsStartGame){
			button.IsOn = true;
			return;
		}
		if(isPause){
			button.IsOn = true;
			return;
		}
		if(killshirenCount == 0){
			button.IsOn = true;
			return;
		}
		if(toushi){
			button.IsOn = true;
			return;
		}
		killshiren = !button.IsOn;
	}

	/// <summary>
	/// The moves counter also gets a toScale message on every change, whatever the value.
	/// </summary>
	private void changeText(tk2dTextMesh textMesh, int txtint){
		if(textMesh == remaText){
			remaText.SendMessage("toScale");
		}
		
		changeText(textMesh, txtint.ToString());
	}
	
	private void changeText(tk2dTextMesh textMesh, string txt){
		textMesh.text = txt;
		textMesh.Commit();
	}

	/// <summary>
	/// Puts cellNullBG and the crosshair from showShiZi on the board's current empty index.
	/// </summary>
	private void setCellNullBG(){
		PosIndex nullIndex = board.getNullIndex();
		cellNullBG.transform.position = new Vector3(poses[nullIndex.i,nullIndex.j].x,poses[nullIndex.i,nullIndex.j].y,7f);
		
		cellNullBG.gameObject.SetActive(true);
		
		showShiZi(nullIndex);
	}

	private void setCellNullBGdis(){
		hideShiZi ();
		cellNullBG.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Spends a killshiren charge on the cell at (i, j). It plays the light clip above the cell,
	/// removes it through toBeRemove, disarms the tool and saves the lower count. killshiren is
	/// still true during toBeRemove, so removeList awards no score for this removal.
	/// overShiRenCount feeds the end-of-game bonus.
	/// </summary>
	private void playLightAnim(int i, int j){
		AnimSprite.gameObject.SetActive(true);
		AnimSprite.transform.position = new Vector3(poses[i,j].x, poses[i,j].y + 220, -9);
		AnimSprite.Play("light");
		if(IsSound){
			ShiRenAudio.Play();
		}
		AnimSprite.AnimationCompleted = animationCompleted;
		
		toBeRemove(i, j);
		
		killshiren = false;
		killsr.IsOn = true;
		
		killshirenCount --;
		PlayerPrefs.SetInt("KillShiRen",killshirenCount);
		changeText(killshirenText, killshirenCount);
		overShiRenCount ++;
	}
	
	public AudioSource ShiRenAudio;
	/// <summary>
	/// Same flow as playLightAnim for a toushi charge, with the bomb clip played on the cell
	/// itself.
	/// </summary>
	private void playBombAnim(int i, int j){
		AnimSprite.gameObject.SetActive(true);
		AnimSprite.transform.position = new Vector3(poses[i,j].x, poses[i,j].y, -9);
		AnimSprite.Play("bomb");
		if(IsSound){
			TouShiAudio.Play();
		}
		AnimSprite.AnimationCompleted = animationCompleted;
		
		toBeRemove(i, j);
		
		toushi = false;
		zhanche.IsOn = true;
		
		zhancheCount --;
		PlayerPrefs.SetInt("ZhanChe",zhancheCount);
		changeText(zhancheText, zhancheCount);
		overZhanCheCount ++;
	}
	
	/// <summary>
	/// Loads and instantiates a throwaway animated sprite at the cell; AnimCompleted destroys it
	/// when the clip ends.
	/// </summary>
	private void playAnimM(int i, int j){
		tk2dSpriteAnimator prefabSp = (tk2dSpriteAnimator) Resources.Load("Prefabs/Anim/AnimatedSprite", typeof(tk2dSpriteAnimator));
		tk2dSpriteAnimator tempSp = (tk2dSpriteAnimator) Instantiate(prefabSp, poses[i,j], Quaternion.identity);
		tempSp.transform.parent = boardAn;
		tempSp.gameObject.SetActive(true);
		tempSp.transform.position = new Vector3(poses[i,j].x,poses[i,j].y,-9);
		tempSp.Play("AnimM");
		tempSp.AnimationCompleted = AnimCompleted;
	}

	/// <summary>
	/// Same as playAnimM with the AnimS clip.
	/// </summary>
	private void playAnimS(int i, int j){
		tk2dSpriteAnimator prefabSp = (tk2dSpriteAnimator) Resources.Load("Prefabs/Anim/AnimatedSprite", typeof(tk2dSpriteAnimator));
		tk2dSpriteAnimator tempSp = (tk2dSpriteAnimator) Instantiate(prefabSp, poses[i,j], Quaternion.identity);
		tempSp.transform.parent = boardAn;
		tempSp.gameObject.SetActive(true);
		tempSp.transform.position = new Vector3(poses[i,j].x,poses[i,j].y,-9);
		tempSp.Play("AnimS");
		tempSp.AnimationCompleted = AnimCompleted;
	}
	
	private void AnimCompleted(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip){
		sprite.gameObject.SetActive(false);
		Destroy(sprite.gameObject);
	}

	/// <summary>
	/// Only hides the shared AnimSprite, which is reused rather than destroyed.
	/// </summary>
	private void animationCompleted(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip){
		AnimSprite.gameObject.SetActive(false);
	}
	
	private void animationEvent(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip, int index){
		Debug.Log(clip.GetFrame(index).eventInfo);
		Debug.Log(index);
	}
	
	/// <summary>
	/// Wraps one cell in a CheckCellList of type NONE, so removeList removes it without spawning a
	/// merged piece. With touchMoveFlag false, the cell targets its own position. The count is
	/// raised so the refill starts once removeObjectCallBack counts this removal back down.
	/// </summary>
	private void toBeRemove(int i, int j){
		CheckCellList list = new CheckCellList();
		list.cellType = CellType.CELL_TYPE_NONE;
        list.fx = i;
        list.fy = j;
        list.count = 1;
        OneCell firstCell = new OneCell();
        firstCell.cellx = i;
        firstCell.celly = j;
        firstCell.cellType = (CellType)board.chess[i,j];
        firstCell.checkFlag = 0;
        list.Add(firstCell);
		removeList(list);
		removeObjectCount ++;
	}
	
	/// <summary>
	/// Picks one random empty slot, fills the other 35 cells with random types, instantiates their
	/// sprites and builds the Board from the same data. STREN is re-drawn until another type comes
	/// up, so no STREN exists at the start. Existing sprites are left alone here; reStartGame
	/// destroys them first.
	/// </summary>
	private void addGameObjects()
	{
		init();		
		int nullRow = UnityEngine.Random.Range(0, 6);
		int nullCol = UnityEngine.Random.Range(0, 6);
		int[,] boardData = new int[6, 6];
		for (int i = 0; i < 6; i++)
			for (int j = 0; j < 6; j++)
			{
				if (i == nullRow && j == nullCol)
				{
					boardData[i, j] = 0;
					cells[i, j] = null;
					continue;
				}
				int typeid = getRandomCellType();
				while (typeid == (int)CellType.CELL_TYPE_STREN)
				{
					typeid = getRandomCellType();
				}
				tk2dSprite prefab = getRandomSprite((CellType)typeid);
				boardData[i, j] = typeid;
				tk2dSprite temp = (tk2dSprite)Instantiate(prefab, poses[i, j], Quaternion.identity);
				temp.transform.parent = boardAn;
				cells[i, j] = temp;
				Cell c = (cells[i, j].GetComponent("Cell")) as Cell;
				c.setPosIndex(i, j);
			}
		board = new Board(boardData);
		board.getNullIndex();
		setCellNullBG();
	}

	/// <summary>
	/// Maps a cell type to its prefab under Resources; a type with no case, such as NONE, keeps the
	/// pre_mu1 prefab loaded first.
	/// </summary>
	private tk2dSprite getRandomSprite(CellType typeid)
	{
		tk2dSprite pre = (tk2dSprite)Resources.Load("Prefabs/item/pre_mu1", typeof(tk2dSprite));
		
		switch (typeid)
		{
			case (CellType.CELL_TYPE_MU1):
				pre = (tk2dSprite)Resources.Load("Prefabs/item/pre_mu1", typeof(tk2dSprite));
				break;
			case (CellType.CELL_TYPE_MU2):
				pre = (tk2dSprite)Resources.Load("Prefabs/item/pre_mu2", typeof(tk2dSprite));
				break;
			case (CellType.CELL_TYPE_MU3):
				pre = (tk2dSprite)Resources.Load("Prefabs/item/pre_mu3", typeof(tk2dSprite));
				break;
			case (CellType.CELL_TYPE_MU4):
				pre = (tk2dSprite)Resources.Load("Prefabs/item/pre_mu4", typeof(tk2dSprite));
				break;
			case (CellType.CELL_TYPE_MU5):
				pre = (tk2dSprite)Resources.Load("Prefabs/item/pre_mu5", typeof(tk2dSprite));
				break;
			case (CellType.CELL_TYPE_S1):
				pre = (tk2dSprite)Resources.Load("Prefabs/item/pre_s1", typeof(tk2dSprite));
				break;
			case (CellType.CELL_TYPE_S2):
				pre = (tk2dSprite)Resources.Load("Prefabs/item/pre_s2", typeof(tk2dSprite));
				break;
			case (CellType.CELL_TYPE_S3):
				pre = (tk2dSprite)Resources.Load("Prefabs/item/pre_s3", typeof(tk2dSprite));
				break;
			case (CellType.CELL_TYPE_S4):
				pre = (tk2dSprite)Resources.Load("Prefabs/item/pre_s4", typeof(tk2dSprite));
				break;
			case (CellType.CELL_TYPE_S5):
				pre = (tk2dSprite)Resources.Load("Prefabs/item/pre_s5", typeof(tk2dSprite));
				break;
			case (CellType.CELL_TYPE_MS1):
				pre = (tk2dSprite)Resources.Load("Prefabs/item/pre_ms1", typeof(tk2dSprite));
				break;
			case (CellType.CELL_TYPE_MS2):
				pre = (tk2dSprite)Resources.Load("Prefabs/item/pre_ms2", typeof(tk2dSprite));
				break;
			case (CellType.CELL_TYPE_MS3):
				pre = (tk2dSprite)Resources.Load("Prefabs/item/pre_ms3", typeof(tk2dSprite));
				break;
			case (CellType.CELL_TYPE_SHUIJING):
				pre = (tk2dSprite)Resources.Load("Prefabs/item/pre_shuijing", typeof(tk2dSprite));
				break;
			case (CellType.CELL_TYPE_STREN):
				pre = (tk2dSprite)Resources.Load("Prefabs/item/pre_stren", typeof(tk2dSprite));
				break;
			case (CellType.CELL_TYPE_REN):
				pre = (tk2dSprite)Resources.Load("Prefabs/item/pre_ren", typeof(tk2dSprite));
				break;
		}
		
		return pre;
	}

	/// <summary>
	/// Column j steps along x and row i along y from boardAn's position, 110 apart, so cell [2, 3]
	/// sits at (x + 330, y + 220).
	/// </summary>
	private void initPos()
	{
		float x = boardAn.position.x;
		float y = boardAn.position.y;

		for (int i = 0; i < 6; i++)
			for (int j = 0; j < 6; j++)
			{
				poses[i, j] = new Vector3(x + j * CELLWH, y + i * CELLWH);
			}
	}

	void OnGUI()
	{
	}

	private Rect getBounds(float x, float y, float w, float h)
	{
		float width = Screen.width;
		float height = Screen.height;
		return new Rect(width * x, height * y, width * w, height * h);
	}

	#region touch

	/// <summary>
	/// EasyTouch events are static, so OnDisable and OnDestroy remove these handlers to stop calls
	/// into a disabled or destroyed component.
	/// </summary>
	void OnEnable()
	{
		EasyTouch.On_TouchStart += On_TouchStart;
		EasyTouch.On_DragStart += On_DragStart;
		EasyTouch.On_TouchUp += On_TouchUp;
		EasyTouch.On_Drag += On_Drag;
		EasyTouch.On_DragEnd += On_DragEnd;
	}

	private void OnQuitTouch()
	{
		EasyTouch.On_TouchStart -= On_TouchStart;
		EasyTouch.On_TouchUp -= On_TouchUp;
		EasyTouch.On_DragStart -= On_DragStart;
		EasyTouch.On_Drag -= On_Drag;
		EasyTouch.On_DragEnd -= On_DragEnd;
	}

	void OnDisable()
	{
		OnQuitTouch();
	}

	void OnDestroy()
	{
		OnQuitTouch();
	}

	/// <summary>
	/// Records the touched tile for a drag. Nothing is recorded while the game is over, not started
	/// or paused, while a tool is armed, or during removals. Only objects tagged gameobj count;
	/// otherwise gameCell stays null, which On_Drag and checkAndUpdateNewObject treat as no drag.
	/// </summary>
	void On_TouchStart(Gesture gesture)
	{
		if(IsOver){
			return;
		}
		
		if(!IsStartGame){
			return;
		}
		
		if(isPause){
			return;
		}
		if(toushi){
			return;
		}
		
		if(killshiren){
			return;
		}
		
		gameCell = null;
		if (!canTouch)
		{
			return;
		}
		startPos = gesture.position;
		gameCell = gesture.pickObject;
		
		if(gameCell == null){
			return;
		}
		
		if(!gameCell.CompareTag("gameobj")){
			gameCell = null;
			return;
		}
		
		if(gameCell.CompareTag("UI")){
			gameCell = null;
			return;
		}
		
		Cell tCell = gameCell.GetComponent("Cell") as Cell;
		debugIndex.x = tCell.index_i;
		debugIndex.y = tCell.index_j;
		
		debugNullIndex.x = board.NullPosIndex.i;
		debugNullIndex.y = board.NullPosIndex.j;

		gameComCell = gameCell.GetComponent("Cell") as Cell;
		startPos3 = gameCell.transform.position;
		
	}

	/// <summary>
	/// Acts only while a tool is armed; plain moves finish in On_DragEnd.
	/// </summary>
	void On_TouchUp(Gesture gesture)
	{
		if(IsOver){
			return;
		}
		
		if(!IsStartGame){
			return;
		}
		
		// toushi removes any non-STREN tile, and tapping a STREN tile just disarms it. Taps off
		// the board leave it armed.
		if(toushi){
			killObject = EasyTouch.GetCurrentPickedObject(0);
			if(killObject!=null && killObject.CompareTag("gameobj")){
				Cell xcell = killObject.GetComponent("Cell") as Cell;
				if(xcell.Type == CellType.CELL_TYPE_STREN){
					zhanche.IsOn = true;
				}else{
                    playBombAnim(xcell.index_i, xcell.index_j);
				}
			}
			return;
		}
		
		// killshiren is the reverse: it removes only STREN tiles and disarms on any other tile.
		if(killshiren){
			killObject = EasyTouch.GetCurrentPickedObject(0);
			if(killObject!=null && killObject.CompareTag("gameobj")){
				Cell xcell = killObject.GetComponent("Cell") as Cell;
				if(xcell.Type == CellType.CELL_TYPE_STREN){
					playLightAnim(xcell.index_i, xcell.index_j);
				}else{
                    killsr.IsOn = true;
				}
			}
			return;
		}
		
		
	}

	void On_DragStart(Gesture gesture)
	{
	}

	void On_Drag(Gesture gesture)
	{
		if(IsOver){
			return;
		}
		
		if(!IsStartGame){
			return;
		}
		if(isPause){
			return;
		}
		if(toushi){
			return;
		}
		if(killshiren){
			return;
		}
		if (!canTouch)
		{
			return;
		}
		dragPos = gesture.position;
		if (gameCell != null && startPos != initV2Pos && dragPos != initV2Pos)
		{
			Cell TCell = gameCell.GetComponent("Cell") as Cell;
			float sx = startPos.x;
			float sy = startPos.y;
			float dx = dragPos.x;
			float dy = dragPos.y;

			float diffX = Mathf.Abs(sx - dx);
			float diffY = Mathf.Abs(sy - dy);

			float jdiffX = sx - dx;
			float jdiffY = sy - dy;

			// The first drag event fixes the direction by the larger axis. For example, start
			// (100, 50) to (40, 70) gives diffX 60 over diffY 20, and sx - dx = 60 > 0, so
			// MOVE_LEFT. board.canMove then decides whether the line may slide; if it may not, the
			// direction stays locked and nothing moves until the drag ends.
			if (curMoveType == MoveType.MOVE_NONE)
			{
				if (diffX > diffY)
				{
					if (jdiffX > 0)
					{
						curMoveType = MoveType.MOVE_LEFT;
					}
					else
					{
						curMoveType = MoveType.MOVE_RIGHT;
					}
				}
				else
				{
					if (jdiffY > 0)
					{
						curMoveType = MoveType.MOVE_DOWN;
					}
					else
					{
						curMoveType = MoveType.MOVE_UP;
					}
				}

				canBeMoved = board.canMove(TCell.index_i, TCell.index_j, curMoveType);

				if (canBeMoved)
				{
					checkAndAddToMoveObject(TCell.index_i, TCell.index_j);
				}
			}

			if (curMoveType == MoveType.MOVE_LEFT)
			{
				if (canBeMoved)
				{
					// The offset is clamped to one cell toward the move and to zero the other way:
					// a 150 drag left gives 110, and a drag back past the start gives 0.
					if(jdiffX >= CELLWH){
						jdiffX = CELLWH;
					}						
					if(jdiffX <= 0f){
						jdiffX = 0f;
					}
					updateMoveObject(jdiffX, 0f);
				}

			}
			else if (curMoveType == MoveType.MOVE_RIGHT)
			{
				if (canBeMoved)
				{
					// Rightward offsets are negative, so the range is -110 to 0.
					if(jdiffX >= 0f){
						jdiffX = 0f;
					}
					if(jdiffX <= -CELLWH){
						jdiffX = -CELLWH;
					}
					
					updateMoveObject(jdiffX, 0f);
				}

			}
			else if (curMoveType == MoveType.MOVE_DOWN)
			{
				if (canBeMoved)
				{
					if(jdiffY >= CELLWH){
						jdiffY = CELLWH;
					}
					
					if(jdiffY <= 0f){
						jdiffY = 0f;
					}
					updateMoveObject(0, jdiffY);
				}

			}
			else if (curMoveType == MoveType.MOVE_UP)
			{
				if (canBeMoved)
				{
					if(jdiffY >= 0f){
						jdiffY = 0f;
					}
					if(jdiffY <= -CELLWH){
						jdiffY = -CELLWH;
					}
					
					updateMoveObject(0, jdiffY);
				}

			}

		}
	}
	
	/// <summary>
	/// Subtracts the offset from each snapshot position, so a positive mx shifts sprites toward
	/// smaller x.
	/// </summary>
	private void updateMoveObject(float mx, float my){
		for(int i = 0;i<moveObject.Length;i++){
			Vector3 currPos = new Vector3(moveObjPos[i].x - mx, moveObjPos[i].y - my, moveObjPos[i].z);
			moveObject[i].transform.position = currPos;
		}
	}

	private void checkAndAddToMoveObject(int i, int j)
	{
		checkAndAddToMoveObject(new PosIndex(i, j));
	}

	/// <summary>
	/// Collects getCanMoveCount() sprites from the touched cell, stepping one cell in the move
	/// direction. MOVE_LEFT from (2, 4) with a count of 3 gives (2, 4), (2, 3), (2, 2). It relies
	/// on canMove and the count to keep every index on the board and each of those cells filled.
	/// </summary>
	private void checkAndAddToMoveObject(PosIndex curIndex)
	{
		int totalCount = board.getCanMoveCount();
		moveObject = new tk2dSprite[totalCount];
		moveObjPos = new Vector3[totalCount];
		
		int di = 0;
		int dj = 0;
		switch(curMoveType){
			case MoveType.MOVE_UP:
				di = 1;
				break;
			case MoveType.MOVE_DOWN:
				di = -1;
				break;
			case MoveType.MOVE_LEFT:
				dj = -1;
				break;
			case MoveType.MOVE_RIGHT:
				dj = 1;
				break;
		}
		
		for(int i = 0;i < totalCount; i++){
			moveObject[i] = cells[curIndex.i + i*di, curIndex.j + i*dj];
			moveObjPos[i] = moveObject[i].transform.position;
		}
	}
	
	/// <summary>
	/// checkAndUpdateNewObject must run before the drag fields are cleared, because it reads
	/// gameCell, startPos, dragPos, curMoveType and canBeMoved.
	/// </summary>
	void On_DragEnd(Gesture gesture)
	{
		if(IsOver){
			return;
		}
		
		if(!IsStartGame){
			return;
		}
		
		if(isPause){
			return;
		}
		if(toushi){
			return;
		}
		if(killshiren){
			return;
		}
		if (!canTouch)
		{
			return;
		}
		
		Vector2 endDragPosition = gesture.position;
		
		checkAndUpdateNewObject(startPos, endDragPosition);
		
		gameCell = null;
		gameComCell = null;
		startPos = initV2Pos;
		dragPos = initV2Pos;
		curMoveType = MoveType.MOVE_NONE;
		moveObject = null;
		moveObjPos = null;
		
		endDragPosition = initV2Pos;
		
		// Runs after every drag, committed or not; when no group comes back, it restores touch and
		// the empty-slot marker.
		checkAndRemove();
	}

	/// <summary>
	/// Checks if moved enough ,if not reset position
	/// </summary>
	/// <param name='sPos'>
	/// 开始触摸点
	/// </param>
	/// <param name='ePos'>
	/// 结束触摸点
	/// </param>
	private void checkAndUpdateNewObject(Vector2 sPos, Vector2 ePos)
	{
		// 66 units, 60 percent of a cell, decides the outcome. A 70 drag left snaps the line a
		// full 110 and commits the move; a 50 drag snaps it back to 0 and clears the move info
		// used by removeList.
		if (gameCell != null && startPos != initV2Pos && dragPos != initV2Pos)
		{
			NullPosIndex = board.getNullIndex();

			float sx = sPos.x;
			float sy = sPos.y;
			float dx = ePos.x;
			float dy = ePos.y;

			float jdiffX = sx - dx;
			float jdiffY = sy - dy;

				if (curMoveType == MoveType.MOVE_LEFT)
				{
					if (canBeMoved)
					{
						if (jdiffX >= 66)
						{
							jdiffX = CELLWH;
							moveObjectToLeft();
						}
						else if (jdiffX < 66)
						{
							jdiffX = 0;
							overMoveType = MoveType.MOVE_NONE;
							appearIndex.i = -1;
							appearIndex.j = -1;
						}
						updateMoveObject(jdiffX, 0f);
					}


				}
				else if (curMoveType == MoveType.MOVE_RIGHT)
				{
					if (canBeMoved)
					{
						// Rightward and upward offsets are negative, so these tests flip sign.
						if (jdiffX > -66)
						{
							jdiffX = 0;
							overMoveType = MoveType.MOVE_NONE;
							appearIndex.i = -1;
							appearIndex.j = -1;
						}
						else if (jdiffX <= -66)
						{
							jdiffX = -CELLWH;
							
							moveObjectToRight();
						}
						updateMoveObject(jdiffX, 0f);
					}


				}
				else if (curMoveType == MoveType.MOVE_DOWN)
				{
					if (canBeMoved)
					{
						if (jdiffY >= 66)
						{
							jdiffY = CELLWH;
							moveObjectToDown();
						}
						else if (jdiffY < 66)
						{
							jdiffY = 0;
							overMoveType = MoveType.MOVE_NONE;
							appearIndex.i = -1;
							appearIndex.j = -1;
						}
						updateMoveObject(0f, jdiffY);
					}


				}
				else if (curMoveType == MoveType.MOVE_UP)
				{
					if (canBeMoved)
					{
						if (jdiffY > -66)
						{
							jdiffY = 0;
							overMoveType = MoveType.MOVE_NONE;
							appearIndex.i = -1;
							appearIndex.j = -1;
						}
						else if (jdiffY <= -66)
						{
							jdiffY = -CELLWH;
							moveObjectToUp();
						}
						updateMoveObject(0f, jdiffY);
					}


				
				}
		}
	}

	/// <summary>
	/// Commits an upward slide. The board moves first, then cells is shifted from the empty slot:
	/// each step pulls the sprite from the row below, raises its stored row and moves the gap down
	/// one row. From an empty (4, 2) and a count of 2, (3, 2) goes to (4, 2), (2, 2) goes to (3,
	/// 2), and (2, 2) is left empty. The slid column goes to appearIndex and one move is spent.
	/// </summary>
	private void moveObjectToUp()
	{
		PosIndex nullIndex = board.getNullIndex();
		board.moveToUp(gameComCell.posIndex);
		
		for(int i = 0;i < board.getCanMoveCount(); i++){
			cells[nullIndex.i, nullIndex.j] = cells[nullIndex.i - 1, nullIndex.j];
			Cell tcell = cells[nullIndex.i, nullIndex.j].GetComponent("Cell") as Cell;
			tcell.posIndex.i += 1;
			tcell.index_i += 1;
			cells[nullIndex.i - 1, nullIndex.j] = null;
			nullIndex.i -= 1;
		}
		
		overMoveType = MoveType.MOVE_UP;
		touchMoveFlag = true;
		appearIndex.i = -1;
		appearIndex.j = nullIndex.j;
		
		reduceRema();
	}

	/// <summary>
	/// Same as moveObjectToUp in the other direction: sprites come from the row above, their rows
	/// drop and the gap moves toward higher rows.
	/// </summary>
	private void moveObjectToDown()
	{
		PosIndex nullIndex = board.getNullIndex();
		board.moveToDown(gameComCell.posIndex);
		
		for(int i = 0;i < board.getCanMoveCount(); i++){
			cells[nullIndex.i, nullIndex.j] = cells[nullIndex.i + 1, nullIndex.j];
			Cell tcell = cells[nullIndex.i, nullIndex.j].GetComponent("Cell") as Cell;
			tcell.posIndex.i -= 1;
			tcell.index_i -= 1;
			cells[nullIndex.i + 1, nullIndex.j] = null;
			nullIndex.i += 1;
		}

		overMoveType = MoveType.MOVE_DOWN;
		touchMoveFlag = true;
		appearIndex.i = -1;
		appearIndex.j = nullIndex.j;
		
		reduceRema();
	}

	/// <summary>
	/// Horizontal version: each sprite comes from the column to its left, its column rises, and
	/// appearIndex records the row.
	/// </summary>
	private void moveObjectToRight()
	{
		PosIndex nullIndex = board.getNullIndex();
		board.moveToRight(gameComCell.posIndex);
		
		for(int i = 0;i < board.getCanMoveCount(); i++){
			cells[nullIndex.i, nullIndex.j] = cells[nullIndex.i,nullIndex.j-1];
			Cell tcell = cells[nullIndex.i, nullIndex.j].GetComponent("Cell") as Cell;
			tcell.posIndex.j += 1;
			tcell.index_j += 1;
			cells[nullIndex.i, nullIndex.j-1] = null;
			nullIndex.j-=1;
		}

		overMoveType = MoveType.MOVE_RIGHT;
		touchMoveFlag = true;
		appearIndex.i = nullIndex.i;
		appearIndex.j = -1;
		reduceRema();
	}

	/// <summary>
	/// Sprites come from the column to the right and their columns drop; the row goes to
	/// appearIndex.
	/// </summary>
	private void moveObjectToLeft()
	{
		PosIndex nullIndex = board.getNullIndex();
		board.moveToLeft(gameComCell.posIndex);
		
		for(int i = 0;i < board.getCanMoveCount(); i++){
			cells[nullIndex.i, nullIndex.j] = cells[nullIndex.i, nullIndex.j+1];
			Cell tcell = cells[nullIndex.i, nullIndex.j].GetComponent("Cell") as Cell;
			tcell.posIndex.j -= 1;
			tcell.index_j -= 1;
			cells[nullIndex.i, nullIndex.j+1] = null;
			nullIndex.j+=1;
		}

		overMoveType = MoveType.MOVE_LEFT;
		touchMoveFlag = true;
		appearIndex.i = nullIndex.i;
		appearIndex.j = -1;
		reduceRema();
	}


	/// <summary>
	/// Touch is locked and the removal count restarted before any group is removed, so callbacks
	/// from these removals add up from zero.
	/// </summary>
	public void checkAndRemove()
	{

		
		setCellNullBGdis();
			
			canTouch = false;
			removeObjectMoveOver = false;
			removeObjectCount = 0;
			
			// Keeps each component of appearIndex in -1..5, so removeList compares against a real
			// row or column or the -1 that matches nothing.
			if(appearIndex.i > 5 || appearIndex.i < -1){
				appearIndex.i = -1;
			}
			if(appearIndex.j > 5 || appearIndex.j < -1){
				appearIndex.j = -1;
			}
			
			removeObjectMoveLists = board.chessToCells();
			if(removeObjectMoveLists.Count == 0){
				canTouch = true;
				setCellNullBG();
			}
			// Each group adds its size to removeObjectCount, so the refill starts only after every
			// removed sprite has called back.
			for(int i = 0;i < removeObjectMoveLists.Count; i++)
			{
				CheckCellList li = (CheckCellList) removeObjectMoveLists[i];
				removeObjectCount += li.Count;
				removeList(li);
				if(IsSound){
					HeChengAudio.Play();
				}
			}

		// Clearing the move info makes later cascade passes, run from Update, use each group's own
		// fx, fy target.
		overMoveType = MoveType.MOVE_NONE;
		touchMoveFlag = false;
		appearIndex.i = -1;
		appearIndex.j = -1;
	}

	public AudioSource HeChengAudio;
	public AudioSource TouShiAudio;
	public AudioSource UpLevelAudio;
	public AudioSource buttonAudio;
	public AudioSource OverAudio;


	/// <summary>
	/// Picks a target cell and sends each sprite of the group there with setCanMoveTo. It then
	/// clears those cells from board and cells, scores the group, and may spawn a merged piece at
	/// the target. The target defaults to the group's fx, fy. Right after a slide, cells on the
	/// slid line choose it instead: the lowest row for up, highest row for down, highest column for
	/// left and lowest column for right.
	/// </summary>
	public void removeList(CheckCellList list)
	{
        PosIndex moveToCornerIndex = new PosIndex(list.fx, list.fy);
        PosIndex cornerIndex = new PosIndex(-1, -1);
        CellType removeCellType = list.cellType;
        CellType retCellType = CellType.CELL_TYPE_NONE;
        for (int i = 0; i < list.Count; i++)
        {
            OneCell tcell = (OneCell)list[i];
            retCellType = tcell.cellType;
            if (touchMoveFlag)
            {
                if (tcell.cellx == appearIndex.i || tcell.celly == appearIndex.j)
                {
                    if (overMoveType == MoveType.MOVE_UP)
                    {
                        cornerIndex.j = tcell.celly;
                        if (cornerIndex.i == -1)
                        {
                            cornerIndex.i = tcell.cellx;
                        }
                        if (cornerIndex.i > tcell.cellx)
                        {
                            cornerIndex.i = tcell.cellx;
                        }
                    }
                    else if (overMoveType == MoveType.MOVE_DOWN)
                    {
                        cornerIndex.j = tcell.celly;
                        if (cornerIndex.i == -1)
                        {
                            cornerIndex.i = tcell.cellx;
                        }
                        if (cornerIndex.i < tcell.cellx)
                        {
                            cornerIndex.i = tcell.cellx;
                        }
                    }
                    else if (overMoveType == MoveType.MOVE_LEFT)
                    {
                        cornerIndex.i = tcell.cellx;
                        if (cornerIndex.j == -1)
                        {
                            cornerIndex.j = tcell.celly;
                        }
                        if (cornerIndex.j < tcell.celly)
                        {
                            cornerIndex.j = tcell.celly;
                        }
                    }
                    else if (overMoveType == MoveType.MOVE_RIGHT)
                    {
                        cornerIndex.i = tcell.cellx;
                        if (cornerIndex.j == -1)
                        {
                            cornerIndex.j = tcell.celly;
                        }
                        if (cornerIndex.j > tcell.celly)
                        {
                            cornerIndex.j = tcell.celly;
                        }
                    }

                    if (cornerIndex.i == -1 || cornerIndex.j == -1)
                    {
                        cornerIndex.i = tcell.cellx;
                        cornerIndex.j = tcell.celly;
                    }
                    moveToCornerIndex = cornerIndex;
                }
            }
        }

        CellType showCellType = CellType.CELL_TYPE_NONE;
        for (int i = 0; i < list.Count; i++)
        {
            OneCell tcell = (OneCell)list[i];
            Vector3 pos = poses[moveToCornerIndex.i, moveToCornerIndex.j];
            Cell mcell = cells[tcell.cellx, tcell.celly].GetComponent("Cell") as Cell;
            // showCellType ends as the type of the last sprite in the group and decides the
            // reward.
            showCellType = mcell.Type;
            cells[tcell.cellx, tcell.celly].SendMessage("setCanMoveTo", pos);
            board.removeWithIndex(tcell.cellx, tcell.celly);
            cells[tcell.cellx, tcell.celly] = null;
        }

        int removeCellTypeInt = (int)removeCellType;
        // Groups of three or more score, except removals made with a tool armed.
        if (!toushi && !killshiren && list.Count >= 3)
        {
	        checkAndAddScore(list.Count, showCellType);
		}

        // A nonzero group type spawns that piece at the target. This runs after the clearing loop
        // because the target may be one of the removed cells, which that loop nulls. Otherwise
        // only the animation for the last listed cell's type plays.
        if (removeCellTypeInt != 0)
        {
            tk2dSprite prefab = getRandomSprite((CellType)removeCellTypeInt);
            tk2dSprite temp = (tk2dSprite)(Instantiate(prefab, poses[moveToCornerIndex.i, moveToCornerIndex.j], Quaternion.identity));
            temp.transform.parent = boardAn;
            cells[moveToCornerIndex.i, moveToCornerIndex.j] = temp;
            Cell c = cells[moveToCornerIndex.i, moveToCornerIndex.j].GetComponent("Cell") as Cell;
            c.setPosIndex(moveToCornerIndex.i, moveToCornerIndex.j);
            board.chess[moveToCornerIndex.i, moveToCornerIndex.j] = removeCellTypeInt;
			
			playAnim((CellType)removeCellTypeInt, moveToCornerIndex.i, moveToCornerIndex.j);
        }else{
			playAnim(retCellType, moveToCornerIndex.i, moveToCornerIndex.j);
		}
	}
	
	
	/// <summary>
	/// CheckRule.checkOrder turns group size and type into extra moves, crystals and charges of
	/// each tool; the persistent counts go to PlayerPrefs at once.
	/// </summary>
	private void checkAndAddScore(int count, CellType cellType){
		RuleOrder rule = CheckRule.checkOrder(count, cellType);
		remaInt += rule.rema;
		changeText(remaText, remaInt);
		shuijingCount += rule.zhuan;
		PlayerPrefs.SetInt("ShuiJing",shuijingCount);
		changeText(shuijingText, shuijingCount);
		zhancheCount += rule.zhanche;
		PlayerPrefs.SetInt("ZhanChe",zhancheCount);
		changeText(zhancheText, zhancheCount);
		killshirenCount += rule.killsr;
		PlayerPrefs.SetInt("KillShiRen",killshirenCount);
		changeText(killshirenText, killshirenCount);
	}

	/// <summary>
	/// MU types and REN use AnimM; S, MS1, MS2, SHUIJING and STREN use AnimS; MS3 and any other
	/// type play nothing.
	/// </summary>
	private void playAnim(CellType typeid, int i, int j){
		switch (typeid)
		{
			case CellType.CELL_TYPE_MU1:
			case CellType.CELL_TYPE_MU2:
			case CellType.CELL_TYPE_MU3:
			case CellType.CELL_TYPE_MU4:
			case CellType.CELL_TYPE_MU5:
				playAnimM(i, j);
				break;
			case CellType.CELL_TYPE_S1:
			case CellType.CELL_TYPE_S2:
			case CellType.CELL_TYPE_S3:
			case CellType.CELL_TYPE_S4:
			case CellType.CELL_TYPE_S5:
				playAnimS(i, j);
				break;
			case CellType.CELL_TYPE_MS1:
			case CellType.CELL_TYPE_MS2:
				playAnimS(i, j);
				break;
			case CellType.CELL_TYPE_SHUIJING:
				playAnimS(i, j);
				break;
			case CellType.CELL_TYPE_STREN:
				playAnimS(i, j);
				break;
			case CellType.CELL_TYPE_REN:
				playAnimM(i, j);
				break;
			default:
				return;
		}
	}

	/// <summary>
	/// Each call adds one to score and progress, so a three-tile group gives 3. When the pending
	/// count reaches zero, the drop of new pieces begins.
	/// </summary>
	public void removeObjectCallBack(GameObject obj)
	{
		removeObjectCount--;

		if(removeObjectCount <= 0)
		{
			removeObjectMoveOver = true;
			removeObjectMoveLists = null;
			addNewObject();
		}
		scoreInt ++;
		changeText(scoreText, scoreInt);
		
		progressBarValue ++;
		updateProgressBar();
	}
	
	/// <summary>
	/// Never goes below zero; Update ends the game once it is zero.
	/// </summary>
	public void reduceRema(){
		if(remaInt == 0){
			return;
		}
		remaInt -- ;
		changeText(remaText, remaInt);
		    
	}
	
	/// <summary>
	/// board.getColNum gets MoveDownObject, cells and poses and returns, per column i, how many new
	/// pieces that column needs. New pieces start above the top row and land in the top rows: with
	/// 2 for column 3, they start 110 and 220 above poses[5, 3] and land in rows 4 and 5. cells and
	/// board.chess are updated at once, before the pieces arrive. Unlike the opening fill, STREN
	/// can appear here.
	/// </summary>
	public void addNewObject()
	{
		
		updatedCheck = true;
		updateNewObject = true;
		MoveDownObject = new ArrayList();
		int[] cols = board.getColNum(MoveDownObject, cells, poses);
		for (int i = 0; i < cols.Length; i++)
		{
			if (cols[i] > 0)
			{
				for (int j = 0; j < cols[i]; j++)
				{
					int random = getRandomCellType();
					
					tk2dSprite prefab = getRandomSprite((CellType)random);
					Vector3 yd = poses[5, i];
					yd = new Vector3(yd.x, yd.y + CELLWH + j * CELLWH, yd.z);
					tk2dSprite temp = (tk2dSprite)(Instantiate(prefab, yd, Quaternion.identity));
					temp.transform.parent = boardAn;
					Vector3 ud = poses[j + (6 - cols[i]), i];

					OneCell cell = new OneCell();
					cell.ux = yd.x;
					cell.uy = yd.y;
					cell.cellType = (CellType)random;
					cell.obj = temp;
					cell.endPos = ud;
					cell.MoveDown = true;
					MoveDownObject.Add(cell);

					cells[j + (6 - cols[i]), i] = cell.obj;
					Cell c = cells[j + (6 - cols[i]), i].GetComponent("Cell") as Cell;
					c.setPosIndex(j + (6 - cols[i]), i);
					
					board.chess[j + (6 - cols[i]), i] = (int)cell.cellType;
				}
			}
		}
	}
	
	/// <summary>
	/// Toggles pause through Time.timeScale, keeping the old scale to restore.
	/// </summary>
	private void pauseGame(){
		if(Time.timeScale != 0){
			timescale = Time.timeScale;
			Time.timeScale = 0;
			isPause = true;
		}else{
			Time.timeScale = timescale;
			isPause = false;
		}
	}
	
	#endregion

	void Update()
	{
		// OverIsActive makes game over run once while remaInt stays at zero.
		if (remaInt <= 0 && !OverIsActive)
		{
			IsOver = true;
			pauseButton.enabled = false;
			zhanche.enabled = false;
			killsr.enabled = false;
			GameOver();
			
			OverIsActive = true;
			if(IsSound){
				OverAudio.Play();
			}
		}

		// Each frame runs updatePos on every falling piece and ORs the results, so this phase
		// lasts while any piece still reports motion. When none does, updatedCheck makes the next
		// frame run checkAndRemove for cascades.
		if (updateNewObject && removeObjectMoveOver)
		{
			canTouch = false;
			if (MoveDownObject != null && MoveDownObject.Count > 0)
			{
				hideShiZi ();
				bool check = false;
				ArrayList deleteArr = new ArrayList();
				for (int i = 0; i < MoveDownObject.Count; i++)
				{
					OneCell tempcell = (OneCell)MoveDownObject[i];
					check |= tempcell.updatePos();
				}
				if (check == false)
				{
					updateNewObject = check;
					updatedCheck = true;
					MoveDownObject.Clear();
				}
			}
			else
			{
				// With nothing to animate, touch returns, and updatedCheck, still set by
				// addNewObject, brings checkAndRemove on the next frame.
				updateNewObject = false;
				canTouch = true;
			}
		}
		else if (updatedCheck)
		{
			checkAndRemove();
			updatedCheck = false;
		}
		
		if(levelUpTime > 0){
			levelUpTime -= Time.deltaTime;
			if(levelUpTime <= 0f){
				levelUpEff.SetActive(false);
				levelUpEffcenter.SetActive(false);
				shengjiGameObject.SetActive(false);
			}
		}
		// 返回键
	    if ( Input.GetKeyUp(KeyCode.Escape) && IsStartGame && !IsOver && !IsShop)
	    {
			// Paused or not, Escape first closes the NeiGou panel if it is open and otherwise goes
			// through onPauseToggle. It is ignored before start, after game over and in the shop.
			if(isPause){
				if(NeiGou.activeSelf){
					NeiGou.SetActive(false);
				}else{
					onPauseToggle(pauseButton);
				}
			}else{
				if(NeiGou.activeSelf){
					NeiGou.SetActive(false);
				}else{
					onPauseToggle(pauseButton);
				}
			}
	    }
	}
	
	
	// 退出
	public void OverQuit()
	{
		// Leaves for the main scene without saving the board and clears the GameData flag that
		// saveGameData sets.
		PlayerPrefs.SetInt ("GameData", 0);
		audio.Stop();
		Globe.LoadingScene("Main");
	}
	
	/// <summary>
	/// Saves under TestArray, which Start reads back when LoadGame is nonzero.
	/// </summary>
	public void puaseFanHui(){
		saveGameData("TestArray");
		audio.Stop();
		Globe.LoadingScene("Main");
	}
	
	/// <summary>
	/// Opens the NeiGou panel only when not paused and re-runs its Start through SendMessage.
	/// </summary>
	public void neiGou(){
		if(isPause){
			return;
		}
		NeiGou.SetActive (true);
		NeiGou.SendMessage("Start");
		
		
	}
	
	public void addRema(){
		// Adds TYPE_MIN_COUNT, 10, moves.
		remaInt += TYPE_MIN_COUNT;
		changeText(remaText, remaInt);
	}
	
	public GameObject Shop;
	public GameObject Over;
	

	/// <summary>
	/// Disarms any armed tool, then marks the game paused and the shop open, which also blocks
	/// Escape in Update.
	/// </summary>
	public 	void openShop(){
		if(isPause){
			return;
		}
		
		if(toushi)
		{
			zhanche.IsOn=true;
		}
		if(killshiren)
		{
			killsr.IsOn=true;
		}
		IsShop = true;
		
		isPause = true;
		pauseButton.enabled = false;
		
		Shop.SetActive(true);
		Shop.SendMessage("Start");
	}
	
	public 	void exitShop(){
		IsShop = false;
		isPause = false;
		pauseButton.enabled = true;
		
		Shop.SetActive(false);
	}
	
	/// <summary>
	/// Adds three zhanche charges, plus three to overLvCount, which GameOver turns into crystals.
	/// The crystal display is re-read from PlayerPrefs, where the count is kept.
	/// </summary>
	public void ShopBuyChe(){
		zhancheCount+=3;
		changeText(zhancheText, zhancheCount);
		PlayerPrefs.SetInt("ZhanChe",zhancheCount);
		
		shuijingCount = PlayerPrefs.GetInt("ShuiJing");
		changeText(shuijingText, shuijingCount);
		
		
		overLvCount += 3;
	}
	
	public void ShopBuyShi(){
		killshirenCount+=3;
		changeText(killshirenText, killshirenCount);
		PlayerPrefs.SetInt("KillShiRen",killshirenCount);
		
		shuijingCount = PlayerPrefs.GetInt("ShuiJing");
		changeText(shuijingText, shuijingCount);
		
		overLvCount += 3;
	}
	
	public GameObject StartCon;
	
	/// <summary>
	/// Runs checkAndRemove once so groups on the opening or loaded board clear before play; with
	/// none, it enables touch and shows the empty-slot marker.
	/// </summary>
	public void StartGame(){
		
		StartCon.SetActive(false);
		IsStartGame = true;
		checkAndRemove();
		
		isInitOver = false;
		isPause=false;
		pauseButton.enabled = true;
		zhanche.enabled = true;
		killsr.enabled = true;
		
		
		
	}
	
	public tk2dTextMesh overLvText;
	public tk2dTextMesh overZhanCheText;
	public tk2dTextMesh overShiRenText;
	private int overLvCount;
	private int overZhanCheCount;
	private int overShiRenCount;
	
	/// <summary>
	/// Turns tool use into bonuses by integer division by 10, so 23 zhanche uses give 2 charges
	/// back. overLvCount, three per shop purchase, is shown and added to crystals, and all three
	/// counts are saved.
	/// </summary>
	public void GameOver(){
		Over.SetActive(true);
		
		overZhanCheCount = overZhanCheCount / TYPE_MIN_COUNT;
		overShiRenCount = overShiRenCount / TYPE_MIN_COUNT;
		
		changeText(overLvText, overLvCount);
		changeText(overZhanCheText, overZhanCheCount);
		changeText(overShiRenText, overShiRenCount);
		
		shuijingCount += overLvCount;
		changeText(shuijingText, shuijingCount);
		zhancheCount += overZhanCheCount;
		changeText(zhancheText, zhancheCount);
		killshirenCount += overShiRenCount;
		changeText(killshirenText, killshirenCount);
		
		PlayerPrefs.SetInt("ShuiJing",shuijingCount);
		PlayerPrefs.SetInt("ZhanChe",zhancheCount);
		PlayerPrefs.SetInt("KillShiRen",killshirenCount);
	}
	
	private bool OverIsActive;
	private bool IsOver;
	private bool IsShop;
	
	/// <summary>
	/// Destroys every gameobj-tagged object and replaces the cells array before addGameObjects
	/// builds a new board.
	/// </summary>
	public void reStartGame(){
		Over.SetActive(false);
		
		GameObject[] objs = GameObject.FindGameObjectsWithTag("gameobj");
		for(int i =0;i<objs.Length;i++){
			Destroy(objs[i]);
		}
		
		cells = new tk2dSprite[6, 6];
		
		addGameObjects();
	}
	
	bool IsStartGame = false;
	
	public void ExitNeiGou(){
		NeiGou.SetActive(false);
	}
	
	private bool HaveGameData;
	
	/// <summary>
	/// Stores the 6-wide board from board.chess, plus score, moves, level and progress, under keys
	/// built from nameKey, such as TestArrayScore.
	/// </summary>
	private void saveGameData(string nameKey){
		PlayerPrefs.SetInt ("GameData",1);
		
		PlayerPrefsX.SetIntArray (nameKey, 6, board.chess);
		
		string sKey = nameKey+"Score";
		PlayerPrefs.SetInt (sKey,scoreInt);
		
		string remakey = nameKey+"Rema";
		PlayerPrefs.SetInt (remakey,remaInt);
		
		string levelKey = nameKey+"Level";
		PlayerPrefs.SetInt (levelKey,levelInt);
		
		string progresskey = nameKey+"progress";
		PlayerPrefs.SetFloat (progresskey,progressBarValue);
	}
	
	
	public GameObject archiveGameObject;
	public GameObject HshiziGameobject;
	public GameObject VshiziGameobject;
	public tk2dSprite Hsprite;
	public tk2dSprite Vsprite;
		
	/// <summary>
	/// Reverses saveGameData. init runs first and its defaults are overwritten by the saved values;
	/// zero entries stay as null cells, the empty slot.
	/// </summary>
	private void loadGameData(string nameKey){
		
		int[,] boardData = PlayerPrefsX.GetIntArray (nameKey, 6);
		
		cells = new tk2dSprite[6, 6];
		init();
		for (int i = 0; i < 6; i++)
			for (int j = 0; j < 6; j++)
			{
				int typeid = boardData[i,j];
				if(typeid != 0){
					tk2dSprite prefab = getRandomSprite((CellType)typeid);
					tk2dSprite temp = (tk2dSprite)Instantiate(prefab, poses[i, j], Quaternion.identity);
					temp.transform.parent = boardAn;
					cells[i, j] = temp;
					Cell c = (cells[i, j].GetComponent("Cell")) as Cell;
					c.setPosIndex(i, j);
				}
			}
		board = new Board(boardData);
		board.getNullIndex();
		setCellNullBG();
		
		string sKey = nameKey+"Score";
		scoreInt = PlayerPrefs.GetInt (sKey);
		changeText(scoreText,scoreInt);
		
		string remakey = nameKey+"Rema";
		remaInt = PlayerPrefs.GetInt (remakey);
		changeText(remaText,remaInt);
		
		string levelKey = nameKey+"Level";
		levelInt = PlayerPrefs.GetInt (levelKey);
		changeText(levelText,levelInt);
		
		string progresskey = nameKey+"progress";
		
		progressBarValue = PlayerPrefs.GetFloat (progresskey);
		// Redraws the bar from the saved progress.
		updateProgressBar();
	}
	

	/// <summary>
	/// Saves, then toggles pause through the pause-button path.
	/// </summary>
	public void opneArchive()
	{
		saveGameData("TestArray");
		onPauseToggle(pauseButton);
	}
	
	public void hideShiZi(){
		HshiziGameobject.SetActive(false);
		VshiziGameobject.SetActive(false);
	}
	
	/// <summary>
	/// Places the horizontal bar on the row of index and the vertical bar on its column, relative
	/// to boardAn, keeping their z.
	/// </summary>
	public void showShiZi(PosIndex index){
		Vector3 hpos = HshiziGameobject.transform.position;
		Vector3 vpos = VshiziGameobject.transform.position;
		
		HshiziGameobject.transform.position = new Vector3(274f + boardAn.position.x,index.i*CELLWH+boardAn.position.y,hpos.z);
		VshiziGameobject.transform.position = new Vector3(index.j*CELLWH + boardAn.position.x,276f+boardAn.position.y,vpos.z);
		
		HshiziGameobject.SetActive(true);
		VshiziGameobject.SetActive(true);
	}
	
	/// <summary>
	/// Lets other objects refresh the crystal display after they write ShuiJing.
	/// </summary>
	public void updateShuiJing(){
		shuijingCount = PlayerPrefs.GetInt ("ShuiJing");
		changeText(shuijingText, shuijingCount);
	}
}
