// Stand-in for NGUI (skeleton; to be replaced by the real stand-in files).
using UnityEngine;
public class UIWidget : MonoBehaviour { }
public class UILabel : UIWidget { }
public class UISprite : UIWidget { }
public class UISlicedSprite : UISprite { }
public class UIFont : MonoBehaviour { }
public class UIAtlas : MonoBehaviour { }
public class UITweener : MonoBehaviour { }
public class TweenColor : UITweener { }
public class TweenScale : UITweener { }
public class TweenTransform : UITweener { }
public class UIButtonTween : MonoBehaviour { }
public class UIDraggableCamera : MonoBehaviour { }
public class UIDraggablePanel : MonoBehaviour { }
public class UISlider : MonoBehaviour { }
public class UIScrollBar : MonoBehaviour { }
public class UIGrid : MonoBehaviour { }
public class Localization : MonoBehaviour { }
