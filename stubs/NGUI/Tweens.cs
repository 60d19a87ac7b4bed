// Stand-in for NGUI's tweeners: the types the game names (component lookups by type); declared only.
using UnityEngine;

public abstract class UITweener : MonoBehaviour { }
public class TweenPosition : UITweener { }
public class TweenRotation : UITweener { }
public class TweenScale : UITweener { }
public class TweenColor : UITweener { }
public class TweenAlpha : UITweener { }
public class TweenWidth : UITweener { }
public class TweenHeight : UITweener { }
public class TweenFill : UITweener { }
