// Generated component code for the game pool
using System.Collections.Generic;
using BrataRen.PaintTower;
using BrataRen.PaintTower.Entitas;
using BrataRen.Tutorial;
using Entitas;
using UnityEngine;

namespace Entitas
{
    public partial class Entity
    {
        /// <summary>
        /// One instance shared by every entity that IsMovable(true) flags; it works as a marker
        /// whose presence alone carries the meaning, so it can hold no per-entity data.
        /// </summary>
        static readonly MovableComponent movableComponent = new MovableComponent();

        /// <summary>
        /// Casts whatever is stored under the Asset index; read it only after hasAsset is true,
        /// since Entitas's GetComponent throws when the component is missing.
        /// </summary>
        public AssetComponent asset { get { return (AssetComponent)GetComponent(GameComponentIds.Asset); } }
        public bool hasAsset { get { return HasComponent(GameComponentIds.Asset); } }

        /// <summary>
        /// Builds a fresh AssetComponent from the arguments and attaches it; Entitas's AddComponent
        /// throws if the entity already has one, so call this only on an entity without Asset.
        /// </summary>
        public Entity AddAsset(AssetLoadingType newLoadingType, string newName, bool newUseObjectPool, Vector3 newInitialPosition, float newInitialRotation, Transform newParent, bool newWorldPositionStays, Color newColor)
        {
            var component = new AssetComponent();
            component.loadingType = newLoadingType;
            component.name = newName;
            component.useObjectPool = newUseObjectPool;
            component.initialPosition = newInitialPosition;
            component.initialRotation = newInitialRotation;
            component.parent = newParent;
            component.worldPositionStays = newWorldPositionStays;
            component.color = newColor;
            return AddComponent(GameComponentIds.Asset, component);
        }

        /// <summary>
        /// There is no Add for this component: in Entitas, ReplaceComponent adds the component when
        /// the entity has none and swaps it otherwise, so ReplaceBoardTile also sets the first tile
        /// position.
        /// </summary>
        public BoardTileComponent boardTile { get { return (BoardTileComponent)GetComponent(GameComponentIds.BoardTile); } }

        public Entity ReplaceBoardTile(IntVector2 newPosition)
        {
            var component = new BoardTileComponent();
            component.position = newPosition;
            return ReplaceComponent(GameComponentIds.BoardTile, component);
        }

        public BubbleComponent bubble { get { return (BubbleComponent)GetComponent(GameComponentIds.Bubble); } }
        public bool hasBubble { get { return HasComponent(GameComponentIds.Bubble); } }

        /// <summary>
        /// AddBubble and ReplaceBubble both build the component through CreateBubble; use Add for
        /// an entity's first bubble and Replace to update one already present.
        /// </summary>
        public Entity AddBubble(BubbleType newType, Vector3 newPosition, bool newIsInstantiated, bool newIsPopped)
        {
            return AddComponent(GameComponentIds.Bubble, CreateBubble(newType, newPosition, newIsInstantiated, newIsPopped));
        }

        public Entity ReplaceBubble(BubbleType newType, Vector3 newPosition, bool newIsInstantiated, bool newIsPopped)
        {
            return ReplaceComponent(GameComponentIds.Bubble, CreateBubble(newType, newPosition, newIsInstantiated, newIsPopped));
        }

        /// <summary>
        /// Each call makes a new component instead of editing the old one, so any code still
        /// holding the previous BubbleComponent keeps seeing its old values.
        /// </summary>
        static BubbleComponent CreateBubble(BubbleType newType, Vector3 newPosition, bool newIsInstantiated, bool newIsPopped)
        {
            var component = new BubbleComponent();
            component.type = newType;
            component.position = newPosition;
            component.isInstantiated = newIsInstantiated;
            component.isPopped = newIsPopped;
            return component;
        }

        public InputPieceComponent inputPiece { get { return (InputPieceComponent)GetComponent(GameComponentIds.InputPiece); } }
        public bool hasInputPiece { get { return HasComponent(GameComponentIds.InputPiece); } }

        /// <summary>
        /// The positions array is stored by reference, not copied, so a later change to the
        /// caller's array also changes this component.
        /// </summary>
        public Entity AddInputPiece(IntVector2[] newPiecePositions, bool newIsInstantiated, bool newIsPlaced)
        {
            return AddComponent(GameComponentIds.InputPiece, CreateInputPiece(newPiecePositions, newIsInstantiated, newIsPlaced));
        }

        public Entity ReplaceInputPiece(IntVector2[] newPiecePositions, bool newIsInstantiated, bool newIsPlaced)
        {
            return ReplaceComponent(GameComponentIds.InputPiece, CreateInputPiece(newPiecePositions, newIsInstantiated, newIsPlaced));
        }

        public Entity RemoveInputPiece() { return RemoveComponent(GameComponentIds.InputPiece); }

        static InputPieceComponent CreateInputPiece(IntVector2[] newPiecePositions, bool newIsInstantiated, bool newIsPlaced)
        {
            var component = new InputPieceComponent();
            component.piecePositions = newPiecePositions;
            component.isInstantiated = newIsInstantiated;
            component.isPlaced = newIsPlaced;
            return component;
        }

        public InputPositionComponent inputPosition { get { return (InputPositionComponent)GetComponent(GameComponentIds.InputPosition); } }

        public LevelComponent level { get { return (LevelComponent)GetComponent(GameComponentIds.Level); } }

        /// <summary>
        /// It adds or removes only when the wanted state differs from the current one. So
        /// IsMovable(true) twice leaves a single component, and IsMovable(false) on an entity
        /// without it does nothing. It returns the entity so calls can be chained.
        /// </summary>
        public Entity IsMovable(bool value)
        {
            if (value != HasComponent(GameComponentIds.Movable))
            {
                if (value) AddComponent(GameComponentIds.Movable, movableComponent);
                else RemoveComponent(GameComponentIds.Movable);
            }
            return this;
        }

        public PieceComponent piece { get { return (PieceComponent)GetComponent(GameComponentIds.Piece); } }
        public bool hasPiece { get { return HasComponent(GameComponentIds.Piece); } }

        /// <summary>
        /// Always replaces, which in Entitas also adds when absent. The childPositions array is
        /// kept by reference.
        /// </summary>
        public Entity ReplacePiece(int newPieceId, Vector3 newPiecePosition, float newPieceRotatitonZ, IntVector2[] newChildPositions, int newColorIndex)
        {
            var component = new PieceComponent();
            component.pieceId = newPieceId;
            component.piecePosition = newPiecePosition;
            component.pieceRotatitonZ = newPieceRotatitonZ;
            component.childPositions = newChildPositions;
            component.colorIndex = newColorIndex;
            return ReplaceComponent(GameComponentIds.Piece, component);
        }

        public PowerupComponent powerup { get { return (PowerupComponent)GetComponent(GameComponentIds.Powerup); } }

        public ShadowTileComponent shadowTile { get { return (ShadowTileComponent)GetComponent(GameComponentIds.ShadowTile); } }

        public Entity ReplaceShadowTile(IntVector2 newPosition)
        {
            var component = new ShadowTileComponent();
            component.position = newPosition;
            return ReplaceComponent(GameComponentIds.ShadowTile, component);
        }

        public ThemeComponent theme { get { return (ThemeComponent)GetComponent(GameComponentIds.Theme); } }

        public TutorialComponent tutorial { get { return (TutorialComponent)GetComponent(GameComponentIds.Tutorial); } }

        public ViewComponent view { get { return (ViewComponent)GetComponent(GameComponentIds.View); } }
        public bool hasView { get { return HasComponent(GameComponentIds.View); } }

        /// <summary>
        /// Add only: an entity that already has a View must call RemoveView before this, or Entitas
        /// throws.
        /// </summary>
        public Entity AddView(GameObject newGameObject)
        {
            var component = new ViewComponent();
            component.gameObject = newGameObject;
            return AddComponent(GameComponentIds.View, component);
        }

        public Entity RemoveView() { return RemoveComponent(GameComponentIds.View); }
    }

    public partial class Pool
    {
        /// <summary>
        /// Shared marker instances for the board and reward flags; SetFlag attaches the same object
        /// each time it creates a holder entity.
        /// </summary>
        static readonly BoardComponent boardComponent = new BoardComponent();
        static readonly RewardComponent rewardComponent = new RewardComponent();

        /// <summary>
        /// Finds the one entity whose components include index, using the cached AllOf matcher. It
        /// returns null when there is none, which every has/is getter below tests for. Entitas
        /// throws when more than one entity matches, so each of these components must live on at
        /// most one entity in the pool.
        /// </summary>
        Entity GetSingleEntity(int index) { return GetGroup(GameMatcher.Get(index)).GetSingleEntity(); }

        /// <summary>
        /// Keeps the component unique across the pool. With no holder it creates a new entity that
        /// carries it; otherwise it replaces the component on the existing holder. For example,
        /// ReplaceLevel(3, 2) and then ReplaceLevel(4, 1) leave one entity whose Level holds 4 and
        /// 1.
        /// </summary>
        Entity ReplaceSingleEntity(int index, IComponent component)
        {
            var entity = GetSingleEntity(index);
            return entity == null ? CreateEntity().AddComponent(index, component) : entity.ReplaceComponent(index, component);
        }

        /// <summary>
        /// Boolean singleton: the flag is true exactly when some entity holds the marker. Nothing
        /// happens when value already matches. True creates a new entity with the shared marker;
        /// false destroys the whole holder entity, together with any other component it carries.
        /// </summary>
        void SetFlag(int index, IComponent component, bool value)
        {
            var entity = GetSingleEntity(index);
            if (value == (entity != null)) return;
            if (value) CreateEntity().AddComponent(index, component);
            else DestroyEntity(entity);
        }

        public bool isBoard
        {
            get { return GetSingleEntity(GameComponentIds.Board) != null; }
            set { SetFlag(GameComponentIds.Board, boardComponent, value); }
        }

        public Entity ReplaceBoardPieceColor(HSBColor newColor)
        {
            var component = new BoardPieceColorComponent();
            component.color = newColor;
            return ReplaceSingleEntity(GameComponentIds.BoardPieceColor, component);
        }

        public bool hasGameOver { get { return GetSingleEntity(GameComponentIds.GameOver) != null; } }

        public Entity ReplaceGameOver(bool newIsQuit)
        {
            var component = new GameOverComponent();
            component.isQuit = newIsQuit;
            return ReplaceSingleEntity(GameComponentIds.GameOver, component);
        }

        /// <summary>
        /// Destroys the entire entity that holds GameOver, not just the component, so hasGameOver
        /// reads false afterwards.
        /// </summary>
        public void RemoveGameOver() { DestroyEntity(GetSingleEntity(GameComponentIds.GameOver)); }

        /// <summary>
        /// The list is stored as given, so later edits to it by the caller show through the
        /// component without another Replace.
        /// </summary>
        public Entity ReplaceInputPosition(List<IntVector2> newPositions)
        {
            var component = new InputPositionComponent();
            component.positions = newPositions;
            return ReplaceSingleEntity(GameComponentIds.InputPosition, component);
        }

        /// <summary>
        /// Reads through the holder entity's level property; with no Level entity, GetSingleEntity
        /// gives null and this throws, so test hasLevel first.
        /// </summary>
        public LevelComponent level { get { return GetSingleEntity(GameComponentIds.Level).level; } }
        public bool hasLevel { get { return GetSingleEntity(GameComponentIds.Level) != null; } }

        public Entity ReplaceLevel(int newLevelId, int newStarCount)
        {
            var component = new LevelComponent();
            component.levelId = newLevelId;
            component.starCount = newStarCount;
            return ReplaceSingleEntity(GameComponentIds.Level, component);
        }

        /// <summary>
        /// Reads the component straight from the holder, and there is no has-check for PieceCount
        /// here, so ReplacePieceCount must have created the holder before this is read.
        /// </summary>
        public PieceCountComponent pieceCount { get { return (PieceCountComponent)GetSingleEntity(GameComponentIds.PieceCount).GetComponent(GameComponentIds.PieceCount); } }

        public Entity ReplacePieceCount(int newCount)
        {
            var component = new PieceCountComponent();
            component.count = newCount;
            return ReplaceSingleEntity(GameComponentIds.PieceCount, component);
        }

        /// <summary>
        /// Throws when no Powerup entity exists; test hasPowerup first.
        /// </summary>
        public PowerupComponent powerup { get { return GetSingleEntity(GameComponentIds.Powerup).powerup; } }
        public bool hasPowerup { get { return GetSingleEntity(GameComponentIds.Powerup) != null; } }

        /// <summary>
        /// newAppliedPiece is a reference to another entity, kept inside this component.
        /// </summary>
        public Entity ReplacePowerup(PowerupType newType, bool newIsActivated, bool newIsApplied, Entity newAppliedPiece)
        {
            var component = new PowerupComponent();
            component.type = newType;
            component.isActivated = newIsActivated;
            component.isApplied = newIsApplied;
            component.appliedPiece = newAppliedPiece;
            return ReplaceSingleEntity(GameComponentIds.Powerup, component);
        }

        /// <summary>
        /// Destroys the whole powerup entity, after which hasPowerup reads false.
        /// </summary>
        public void RemovePowerup() { DestroyEntity(GetSingleEntity(GameComponentIds.Powerup)); }

        /// <summary>
        /// Setting true creates a marker entity and setting false destroys it; repeating the
        /// current value does nothing (see SetFlag).
        /// </summary>
        public bool isReward
        {
            get { return GetSingleEntity(GameComponentIds.Reward) != null; }
            set { SetFlag(GameComponentIds.Reward, rewardComponent, value); }
        }

        public bool hasTheme { get { return GetSingleEntity(GameComponentIds.Theme) != null; } }

        public Entity ReplaceTheme(ThemeData newThemeData)
        {
            var component = new ThemeComponent();
            component.themeData = newThemeData;
            return ReplaceSingleEntity(GameComponentIds.Theme, component);
        }

        public void RemoveTheme() { DestroyEntity(GetSingleEntity(GameComponentIds.Theme)); }

        public bool hasTowerHeight { get { return GetSingleEntity(GameComponentIds.TowerHeight) != null; } }

        /// <summary>
        /// Like pieceCount, this reads straight from the holder and throws when hasTowerHeight is
        /// false.
        /// </summary>
        public TowerHeightComponent towerHeight { get { return (TowerHeightComponent)GetSingleEntity(GameComponentIds.TowerHeight).GetComponent(GameComponentIds.TowerHeight); } }

        public Entity ReplaceTowerHeight(float newHeight)
        {
            var component = new TowerHeightComponent();
            component.height = newHeight;
            return ReplaceSingleEntity(GameComponentIds.TowerHeight, component);
        }

        /// <summary>
        /// Throws when no Tutorial entity exists; test hasTutorial first.
        /// </summary>
        public TutorialComponent tutorial { get { return GetSingleEntity(GameComponentIds.Tutorial).tutorial; } }
        public bool hasTutorial { get { return GetSingleEntity(GameComponentIds.Tutorial) != null; } }

        /// <summary>
        /// Strict form of ReplaceTutorial. It throws EntitasException when a Tutorial entity
        /// already exists, so it only ever creates the first one, while ReplaceTutorial overwrites
        /// freely.
        /// </summary>
        public Entity SetTutorial(string newEventName)
        {
            if (hasTutorial) throw new EntitasException("Could not set Tutorial! " + this + " already has an entity with TutorialComponent!");
            return ReplaceTutorial(newEventName);
        }

        public Entity ReplaceTutorial(string newEventName)
        {
            var component = new TutorialComponent();
            component.eventName = newEventName;
            return ReplaceSingleEntity(GameComponentIds.Tutorial, component);
        }
    }

    public partial class Pools
    {
        /// <summary>
        /// Null until SetAllPools runs.
        /// </summary>
        public Pool game;

        /// <summary>
        /// Builds a new game pool sized to GameComponentIds.TotalComponents, with the id table's
        /// name and type for each index.
        /// </summary>
        public static Pool CreateGamePool()
        {
            return CreatePool("Game", GameComponentIds.TotalComponents, GameComponentIds.componentNames, GameComponentIds.componentTypes);
        }

        /// <summary>
        /// Each call replaces game with a brand-new, empty pool; entities in the previous pool can
        /// no longer be reached through this field.
        /// </summary>
        public void SetAllPools() { game = CreateGamePool(); }
    }
}

public static partial class GameMatcher
{
    /// <summary>
    /// Lazily filled cache with one slot per component index; an index at or above TotalComponents
    /// throws IndexOutOfRangeException.
    /// </summary>
    static readonly IMatcher[] matchers = new IMatcher[GameComponentIds.TotalComponents];

    /// <summary>
    /// Builds the AllOf matcher for an index on first use and returns that same instance
    /// afterwards, so Pool.GetGroup receives an identical matcher each time for that index.
    /// </summary>
    internal static IMatcher Get(int index)
    {
        if (matchers[index] == null)
        {
            matchers[index] = Matcher.AllOf(index);
        }
        return matchers[index];
    }

    /// <summary>
    /// Every named matcher goes through Get, so it is the same cached instance that the Pool's
    /// singleton lookups use.
    /// </summary>
    public static IMatcher Asset { get { return Get(GameComponentIds.Asset); } }
    public static IMatcher BoardTile { get { return Get(GameComponentIds.BoardTile); } }
    public static IMatcher Bubble { get { return Get(GameComponentIds.Bubble); } }
    public static IMatcher GameOver { get { return Get(GameComponentIds.GameOver); } }
    public static IMatcher InputPiece { get { return Get(GameComponentIds.InputPiece); } }
    public static IMatcher InputPosition { get { return Get(GameComponentIds.InputPosition); } }
    public static IMatcher Level { get { return Get(GameComponentIds.Level); } }
    public static IMatcher Movable { get { return Get(GameComponentIds.Movable); } }
    public static IMatcher Piece { get { return Get(GameComponentIds.Piece); } }
    public static IMatcher Powerup { get { return Get(GameComponentIds.Powerup); } }
    public static IMatcher Reward { get { return Get(GameComponentIds.Reward); } }
    public static IMatcher ShadowTile { get { return Get(GameComponentIds.ShadowTile); } }
    public static IMatcher Theme { get { return Get(GameComponentIds.Theme); } }
    public static IMatcher Tutorial { get { return Get(GameComponentIds.Tutorial); } }
    public static IMatcher View { get { return Get(GameComponentIds.View); } }
}
