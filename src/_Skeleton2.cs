// skeleton of #2's own classes; replaced by real files
using UnityEngine;
public enum UIViewType { None }
public enum UIPropertyType { }
public enum ReferralReward { }
public enum InputBtnType { }
public enum GoogleGameBtnType { }
public enum CurrencyType { }
public enum GameSeries { }
public enum GameControlType { }
public enum PlayerSkill { }
public enum Platform { }
public class GuiEvents { public enum GuiEventType { } }
public class GameCharSceneInfo { }
public class UpgradeMapping { }
public class UtilMapping { }
public class PowerupMapping { }
public class PromotionClass { }
public class MissionAchievement { }
public class CharactarData { }
public class CharPricingInfo { }
public class ConsumablePackageMapping { }
public class DailyRewardMapping { }
public interface iTEA { }
public class HexEncoding { }
public class AppConfigController { }
public class GlobalSettings { }
public class LogController { }
public class FlurryController { }
public class TimeManager { }
public class LocalSaveConfig { }
public class AudioContainer { }
public class InitController : MonoBehaviour { }
