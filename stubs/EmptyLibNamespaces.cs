// Stand-in for libraries src only imports (DOTween, Master Audio, BulletPro, SpriteAlphaMask, Kino): each namespace must exist.
namespace DG.Tweening { internal class NamespacePlaceholder { } }
namespace DarkTonic.MasterAudio { internal class NamespacePlaceholder { } }
namespace BulletProOCT { internal class NamespacePlaceholder { } }
namespace SpriteAlphaMask { internal class NamespacePlaceholder { } }
namespace Kino { internal class NamespacePlaceholder { } }
