// skeleton of #4-#8's own classes; replaced by real files
using UnityEngine;
public class MenuController : MonoBehaviour { }
public class PopUpBtn : MonoBehaviour { }
public class RatePopUpBtn : MonoBehaviour { }
public class DialogController : MonoBehaviour { }
public class StoreUtil : MonoBehaviour { public enum UtilityType { } }
public class CharacterShopController : MonoBehaviour { }
public class EnergyController : MonoBehaviour { }
public class DailyBonusController : MonoBehaviour { }
public class MissionsController : MonoBehaviour { public enum MissionList { NONE } }
public class GameCircleController : MonoBehaviour { }
public class FBLeaderboardController : MonoBehaviour { public class ScoreInfo { } }
public class FacebookBtnInfo : MonoBehaviour { }
public class MultipleChoiceController : MonoBehaviour { public class MultipleChoiceQA { } public class Choice { } }
