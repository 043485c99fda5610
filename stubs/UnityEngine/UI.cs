// Stand-in for Unity's UI (UnityEngine.UI) and event interfaces (UnityEngine.EventSystems): the
// components hold their state (text, sprite, fill, colour, interactable, isOn, value); nothing is drawn.
using System;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get; set; }
        public virtual bool raycastTarget { get; set; } = true;
    }
    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1;
        public void SetNativeSize() { if (sprite != null && transform is RectTransform r) r.sizeDelta = sprite.rect.size; }
    }
    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
        // a line of about fontSize * 1.2 for each 20 characters
        public virtual float preferredHeight => fontSize * 1.2f * Math.Max(1, (text.Length + 19) / 20);
    }
    public class Selectable : Behaviour
    {
        Image _image;
        // the target graphic: the Image beside it unless another is set, as the editor sets it up
        public Image image { get => _image ?? GetComponent<Image>(); set => _image = value; }
        public bool interactable { get; set; } = true;
    }
    public class Button : Selectable { }
    public class Toggle : Selectable
    {
        public bool isOn { get; set; }
    }
    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }
    public class Scrollbar : Selectable
    {
        public float value { get; set; }
    }
    public class ScrollRect : Behaviour
    {
        public bool horizontal { get; set; } = true;
    }
    public class CanvasScaler : Behaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
        public float matchWidthOrHeight { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}
