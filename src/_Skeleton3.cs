// skeleton of #3's own classes; replaced by real files
using UnityEngine;
public class StaticModel_Pool { }
public class StaticModel_PoolItem { }
public interface IPoolItem { }
public class RoadTheme { public enum roadThemeSubSet { } }
public class PowerupsController : MonoBehaviour { public enum PowerupType { } }
public class BombsController : MonoBehaviour { }
public class PlayerController : MonoBehaviour { public enum playerEventType { } }
public class ChaserController : MonoBehaviour { }
public class CoinController : MonoBehaviour { public enum CoinValue { } }
public class CoinSetController : MonoBehaviour { }
public class CellCollider : MonoBehaviour { }
public class RoadTutorialController : MonoBehaviour { }
public class PPAController : MonoBehaviour { }
