#pragma warning disable 618,414
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using norletia.unity.x;
using norletia.unity.facebook;

namespace norletia.unity.bakuro {
public class Game : MonoBehaviour, GameClient.Callback, Inventory.Callback {
  public static Game instance;
  public bool clearCache;
  public bool cheat;

  // ------
  private TileRevealRandomizer tilerevealrandomizer;
  private RandomFlasher randomflasher;
  private PuzzlePicker puzzlepicker;
  private MatchHandler matchhandler;
  private MatchMaker matchmaker;
  private IconPicker iconpicker;
  private PendingReveal pendingreveal;
  // ------

  public Game() : base() {
    instance = this;
  }

  private void Awake() {
    _Awake();
  }

  private void OnEnable() {
    _OnEnable();
  }

  private void Start() {
    _Start();
  }

  private void Update() {
    _Update();
  }

  private void OnDisable() {
    _OnDisable();
  }

  public void onCompleted(GameClient gameclient, Status status) {
    _onCompleted(gameclient,status);
  }

  public void onCompleted(GameClient gameclient, Puzzle puzzle) {
    _onCompleted(gameclient,puzzle);
  }

  public void onCompleted(GameClient gameclient, Subject subject) {
    _onCompleted(gameclient,subject);
  }

  public void onFailed(GameClient gameclient) {
    _onFailed(gameclient);
  }

  public void onGameControllerStateIdle() {
    _onGameControllerStateIdle();
  }

  public void onGameControllerStateConfigure() {
    _onGameControllerStateConfigure();
  }

  public void onGameControllerStateFetchStatus() {
    _onGameControllerStateFetchStatus();
  }

  public void onGameControllerStateFetchPuzzle() {
    _onGameControllerStateFetchPuzzle();
  }

  public void onGameControllerStateFetchSubject() {
    _onGameControllerStateFetchSubject();
  }

  public void onGameControllerStateAcquirePack() {
    _onGameControllerStateAcquirePack();
  }

  public void onGameControllerStatePrepare() {
    _onGameControllerStatePrepare();
  }

  public void onGameControllerStatePlay() {
    _onGameControllerStatePlay();
  }

  public void onGameControllerStateMatch() {
    _onGameControllerStateMatch();
  }

  public void onGameControllerStateWildcard() {
    _onGameControllerStateWildcard();
  }

  public void onGameControllerStateGameOver() {
    _onGameControllerStateGameOver();
  }

  public void onReshuffle() {
    _onReshuffle();
  }

  public void onFlash(Cell cell) {
    _onFlash(cell);
  }

  public void onReset(List<Cell> cells) {
    _onReset(cells);
  }

  public void onAutoExpose(List<Cell> cells) {
    _onAutoExpose(cells);
  }

  public void onPendingReveal() {
    _onPendingReveal();
  }

  public void onWildcardFinished(Wildcard wildcard) {
    _onWildcardFinished(wildcard);
  }

  public List<Cell> queryAllCells() {
    return _queryAllCells();
  }

  public List<Cell> queryExposedCells() {
    return _queryExposedCells();
  }

  public List<Cell> queryRemainingCells() {
    return _queryRemainingCells();
  }

  public int queryNumberOfCellsRemaining() {
    return _queryNumberOfCellsRemaining();
  }

  public void onEventReveal(Cell c) {
    _onEventReveal(c);
  }

  public void onEventPadlock(Cell c) {
    _onEventPadlock(c);
  }

  public void onGoHome() {
    _onGoHome();
  }

  public void onNextPuzzle() {
    _onNextPuzzle();
  }

  public void onGoYouTube() {
    _onGoYouTube();
  }

  private void HandleLog(string message, string stacktrace, UnityEngine.LogType type) {
    _HandleLog(message,stacktrace,type);
  }

  private void _Awake() {
    Bakuro.info(false);
    if(clearCache == true) {
      Caching.CleanCache();
      Debug.Log("WARNING: CACHE CLEARED");
    }
  }
  // -------------------------------------------------------------
  private void _OnEnable() {
    Application.RegisterLogCallback(HandleLog);
    this.tilerevealrandomizer = ScriptableObject.CreateInstance(typeof(TileRevealRandomizer)) as TileRevealRandomizer;
    this.randomflasher = ScriptableObject.CreateInstance(typeof(RandomFlasher)) as RandomFlasher;
    this.puzzlepicker = ScriptableObject.CreateInstance(typeof(PuzzlePicker)) as PuzzlePicker;
    this.matchhandler = ScriptableObject.CreateInstance(typeof(MatchHandler)) as MatchHandler;
    this.matchmaker = ScriptableObject.CreateInstance(typeof(MatchMaker)) as MatchMaker;
    this.iconpicker = ScriptableObject.CreateInstance(typeof(IconPicker)) as IconPicker;
    AdManager.instance.loadAd();
  }
  // -------------------------------------------------------------
  private void _Start() {
    this.puzzlepicker.clear();
    GameController.instance.requestStateChangeConfigure();
  }
  // -------------------------------------------------------------
  private void _Update() {
    if (Input.GetKey(KeyCode.Escape)) {
      this._onGoHome();
    }
    this.randomflasher.tick();
    SFX.instance.random();
    AdManager.instance.tick();
  }
  // -------------------------------------------------------------
  private void _OnDisable() {
    AdManager.instance.closeAd(); 
    Destroy(this.iconpicker);
    Destroy(this.matchmaker);
    Destroy(this.matchhandler);
    Destroy(this.puzzlepicker);
    Destroy(this.randomflasher);
    Destroy(this.tilerevealrandomizer);

    this.puzzlepicker = null;
    this.matchmaker = null;

    Application.RegisterLogCallback(null);
  }
  // -------------------------------------------------------------
  private void _onCompleted(GameClient gameclient, Status status) {
    Model.instance.status = status;
    GameController.instance.requestStateChangeFetchPuzzle();
  }
  // -------------------------------------------------------------
  private void _onCompleted(GameClient gameclient, Puzzle puzzle) {
    Model.instance.puzzle = puzzle;
    GameController.instance.requestStateChangeFetchSubject();
  }
  // -------------------------------------------------------------
  private void _onCompleted(GameClient gameclient, Subject subject) {
    Model.instance.subject = subject;
    EventBus.instance.fireOnEventDisplaySubject();
    GameController.instance.requestStateChangeAcquirePack();
  }
  // -------------------------------------------------------------
  private void _onFailed(GameClient gameclient) {
    Model.instance.cells.Clear();
#if LARGE_SCREEN
    Application.LoadLevel("NetworkErrorLargeScreen");
#else
    Application.LoadLevel("NetworkError");
#endif
  }
  // -------------------------------------------------------------
  private void _onGameControllerStateIdle() {
    Model.instance.playing = false;
  }
  // -------------------------------------------------------------
  private void _onGameControllerStateConfigure() {
    Model.instance.fallingTiles = Level.instance.fallingTiles;
    Model.instance.timeAllotted = Level.instance.timeAllotted;
    Model.instance.matchDelay = Level.instance.matchDelay;
    Model.instance.tileRevealStyle = Model.TILEREVEALSTYLE.OUT1;
    Model.instance.lastUserInput = Time.time;
    Model.instance.playing = false;
    Model.instance.cheat = this.cheat;
    EventBus.instance.fireOnEventConfigure();
    GameController.instance.requestStateChangeFetchStatus();
  }
  // -------------------------------------------------------------
  private void _onGameControllerStateFetchStatus() {
    SFX.instance.playSFX(SFX.Sounds.BLOCKS);
    this.randomflasher.on();
    GameClient.instance.status(this);
  }
  // -------------------------------------------------------------
  private void _onGameControllerStateFetchPuzzle() {
    uint fromid = 0;
    if(Model.instance.status.numpuzzles > 0) {
      fromid = this.puzzlepicker.pick(Model.instance.status.numpuzzles);
    }
    GameClient.instance.puzzle(this,fromid);
  }
  // -------------------------------------------------------------
  private void _onGameControllerStateFetchSubject() {
    GameClient.instance.subject(this);
  }
  // -------------------------------------------------------------
  private void _onGameControllerStateAcquirePack() {
    if(SKUManager.instance.hasFetched() == false) {
      string bundleurl = Bakuro.bundle(true) + "norletia.bakuro.icons.sheet01.pack.u3d";
      Inventory.instance.cache(this,this,bundleurl,1);
    }
    else {
      List<SKU> packskus = SKUManager.instance.allSKUs("pack");
      SKU sku = packskus[UnityEngine.Random.Range(0,packskus.Count)];

      string url = Bakuro.bundle(Configuration.instance.offline) + sku.objectid;
      Inventory.instance.cache(this,this,url,sku.version);
    }
  }
  // -------------------------------------------------------------
  private void _onGameControllerStatePrepare() {
    EventBus.instance.fireOnEventSpin360();
    SFX.instance.playSFX(SFX.Sounds.SERVO);
    this.Invoke("begin",2.75f);
  }
  // -------------------------------------------------------------
  private void _onGameControllerStatePlay() {
    bool iscomplete = true;
    foreach(Cell cell in Model.instance.cells) {
      if(cell.isExposed() == false) {
        iscomplete = false;
        break;
      }
    }
    if(iscomplete == true) {
      VFX.instance.spawnAT(VFX.instance.flash,Level.instance.center.transform.position);
      SFX.instance.playSFX(SFX.Sounds.FIREWORKS);
      EventBus.instance.fireOnEventGameOver();
    }

    this.randomflasher.off();
    this.tilerevealrandomizer.pickAReveal();
    this.tilerevealrandomizer.pickARecall();
    Model.instance.playing = true;
  }
  // -------------------------------------------------------------
  private void _onGameControllerStateMatch() {
    Model.instance.playing = false;
    this.Invoke("_onGameControllerStateMatchDelayed",Model.instance.matchDelay);
  }
  // -------------------------------------------------------------
  private void _onGameControllerStateMatchDelayed() {
    Wildcard wildcard = null;
    Match match = null;
    if(this.matchmaker.isMatch() == true) {
      match = this.matchmaker.getMatch();
      wildcard = this.matchhandler.handle(match);
      if(wildcard == null) {
        SFX.instance.playSFX(SFX.Sounds.HARP);
      }
      if(Wildcards.instance.isKey(match.cell1) == true) {
        this.unlockAll();
      }
    }
    this.matchmaker.reset();
    if(wildcard != null) {
      Wildcard gameobject = UnityEngine.Object.Instantiate(wildcard) as Wildcard;
      gameobject.transform.parent = this.transform;
      gameobject.match = match;
      GameController.instance.requestStateChangeWildcard();
    }
    else {
      GameController.instance.requestStateChangePlay();
    }
  }
  // -------------------------------------------------------------
  private void _onGameControllerStateWildcard() {
    Model.instance.playing = false;
  }
  // -------------------------------------------------------------
  private void _onGameControllerStateGameOver() {
    Model.instance.playing = false;
  }
  // -------------------------------------------------------------
  public void onCompleted(Inventory _inventory, UnityEngine.Object o) {
    try {
      GameObject go = UnityEngine.Object.Instantiate(o) as GameObject;
      Model.instance.pack = go.GetComponent<Pack>();
      this.newGame();
    }
    catch(Exception e) {
      Debug.Log(e);
      Model.instance.cells.Clear();
#if LARGE_SCREEN
      Application.LoadLevel("NetworkErrorLargeScreen");
#else
      Application.LoadLevel("NetworkError");
#endif
    }
  }
  // -------------------------------------------------------------
  public void onFailed(Inventory _inventory) {
    Model.instance.cells.Clear();
#if LARGE_SCREEN
    Application.LoadLevel("NetworkErrorLargeScreen");
#else
    Application.LoadLevel("NetworkError");
#endif
  }
  // -------------------------------------------------------------
  private void newGame() {
    SFX.instance.ceaseMusic();
    SFX.instance.ceaseSFX();
    Judge.instance.reset();
    this.iconpicker.pick(Model.instance.pack,Model.instance.cells);
    Wildcards.instance.pick(Model.instance.cells);
    GameController.instance.requestStateChangePrepare();
  }
  // -------------------------------------------------------------
  private void begin() {
    SFX.instance.playSFX(SFX.Sounds.GONG);
    GameController.instance.requestStateChangePlay();
    EventBus.instance.fireOnEventGameStarted();
  }
  // -------------------------------------------------------------
  private void _onReset(List<Cell> cells) {
    if(cells == null) {
      return;
    }
    foreach(Cell cell in cells) {
      cell.reset();
    }
  }
  // -------------------------------------------------------------
  private void _onReshuffle() {
    SFX.instance.playSFX(SFX.Sounds.BLOCKS);
    this.randomflasher.on();
    List<Cell> decoratedcells = new List<Cell>();
    foreach(Cell x in Model.instance.cells) {
      if(x.isRevealed() == false && x.isExposed() == false) {
        decoratedcells.Add(x);
      }
    }
    this.iconpicker.shuffle(decoratedcells);
  }
  // -------------------------------------------------------------
  private void _onFlash(Cell cell) {
    if(cell == null) {
      return;
    }
    cell.flash();
  }
  // -------------------------------------------------------------
  private void _onAutoExpose(List<Cell> cells) {
    if(cells == null) {
      return;
    }
    foreach(Cell cell in cells) {
      cell.setRevealed(true);
      cell.setExposed(true);
      Judge.instance.revealed(cell);
      Judge.instance.exposed(cell);
      if(Wildcards.instance.isKey(cell) == true) {
        Invoke("unlockAll",1f);
      }
    }
  }
  // -------------------------------------------------------------
  private void _onPendingReveal() {
    this.pendingreveal = new PendingReveal();
  }
  // -------------------------------------------------------------
  private void _onWildcardFinished(Wildcard wildcard) {
    DestroyImmediate(wildcard.gameObject);
    GameController.instance.requestStateChangePlay();
  }
  // -------------------------------------------------------------
  private List<Cell> _queryAllCells() {
    List<Cell> cells = new List<Cell>();
    foreach(Cell cell in Model.instance.cells) {
      cells.Add(cell);
    }
    return cells;
  }
  // -------------------------------------------------------------
  private List<Cell> _queryExposedCells() {
    List<Cell> cells = new List<Cell>();
    foreach(Cell cell in Model.instance.cells) {
      if(cell.isExposed() == true) {
        cells.Add(cell);
      }
    }
    return cells;
  }
  // -------------------------------------------------------------
  private List<Cell> _queryRemainingCells() {
    List<Cell> cells = new List<Cell>();
    foreach(Cell cell in Model.instance.cells) {
      if(cell.isExposed() == false) {
        cells.Add(cell);
      }
    }
    return cells;
  }
  // -------------------------------------------------------------
  private int _queryNumberOfCellsRemaining() {
    int n = 0;
    foreach(Cell cell in Model.instance.cells) {
      if(cell.isExposed() == false) {
        ++n;
      }
    }
    return n;
  }
  // -------------------------------------------------------------
  private void _onEventReveal(Cell c) {
    SFX.instance.playSFX(SFX.Sounds.WEET);
    Wildcards.instance.decoration(c);
    this.matchmaker.reveal(c);
    if(this.matchmaker.isPaired() == true) {
      Model.instance.playing = false;
      GameController.instance.requestStateChangeMatch();
    }
    else if(this.pendingreveal != null) {
      this.pendingreveal = null;
      this.pendingReveal(c);
    }
  }
  // -------------------------------------------------------------
  private void _onEventPadlock(Cell c) {
    VFX.instance.spawnAT(VFX.instance.smallExplosion,c.transform.position);
    this.lockRemaining(c);
    StartCoroutine(this.coSetDecorated(c,null,1.5f));
  }
  // -------------------------------------------------------------
  private IEnumerator coSetDecorated(Cell c, Sprite sprite, float wait) {
    yield return new WaitForSeconds(wait);
    c.setDecorated(sprite);
  }
  // -------------------------------------------------------------
  private void _onGoHome() {
    Invoke("home",0.25f);
  }
  // -------------------------------------------------------------
  private void home() {
    Model.instance.cells.Clear();
#if LARGE_SCREEN
    Application.LoadLevel("HomeLargeScreen");
#else
    Application.LoadLevel("Home");
#endif
  }
  // -------------------------------------------------------------
  private void _onNextPuzzle() {
    Invoke("next",0.25f);
  }
  // -------------------------------------------------------------
  private void next() {
    Model.instance.cells.Clear();
    Application.LoadLevel(Application.loadedLevel);
  }
  // -------------------------------------------------------------
  private void _onGoYouTube() {
    Debug.Log("Game._onGoYouTube");
  }
  // -------------------------------------------------------------
  private void pendingReveal(Cell cell1) {
    Cell cell2 = null;
    foreach(Cell x in Model.instance.cells) {
      if(x.Equals(cell1)) {
        continue;
      }
      else if(MatchMaker.isMatch(cell1,x)) {
        cell2 = x;
        break;
      }
    }
    if(cell2 != null) {
      Model.instance.playing = false;
      this.StartCoroutine(this.coPendingReveal(cell2));
    }
  }
  // -------------------------------------------------------------
  private IEnumerator coPendingReveal(Cell cell2) {
    this._onEventReveal(cell2);
    yield return null;
  }
  // -------------------------------------------------------------
  private void lockRemaining(Cell c) {
    List<Cell> remainder = this._queryRemainingCells();
    foreach(Cell x in remainder) {
      if(Wildcards.instance.isKey(x) == true) {
        continue;
      }
      x.setLocked(true);
    }
  }
  // -------------------------------------------------------------
  private void unlockAll() {
    foreach(Cell cell in Model.instance.cells) {
      cell.setLocked(false);
    }
    Wildcards.instance.unlockAll();
  }
  // -------------------------------------------------------------
  private void _HandleLog(string message, string stacktrace, UnityEngine.LogType type) {
    Application.ExternalCall("console.log",message);
    switch (type) {
      case LogType.Exception:
      if(stacktrace != null) {
        Application.ExternalCall("console.log",stacktrace.ToString());
      }
      break;
    }
  }
}
}
