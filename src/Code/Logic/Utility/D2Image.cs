using UnityEngine;

public class D2Image : D2Group
{
    private Texture2D image;
    private Texture2D imageDrawValue;

    private Vector2 leftTop, rightBottom;

    public D2Image(D2Group parent) : base(parent)
    {
    }

    public D2Image(D2Group parent, Texture2D image) : base(parent)
    {
        Image = image;
    }

    public D2Image(D2Group parent, string texturePath) : base(parent)
    {
        Image = (Texture2D) Level.LoadResource(texturePath);
    }

    public Texture2D Image
    {
        get => image;
        set
        {
            leftTop = Vector2.zero;
            rightBottom = Vector2.one;
            image = value;
            if (image == null)
            {
                throw new System.Exception("Image can't be null");
            }

            Size = new Vector2(image.width, image.height);
        }
    }

    public string TexturePath { get; set; }

    public void SetTextureCoords(Vector2 leftTop, Vector2 rightBottom)
    {
        this.leftTop = leftTop;
        this.rightBottom = rightBottom;
        Size = new Vector2(image.width, image.height).multiply(rightBottom - leftTop);
    }

    public override void PreUpdate()
    {
        base.PreUpdate();
        imageDrawValue = image;
    }

    public Rect targetRectange;

    public bool IsWithinRadius(Vector2 point, float radius)
    {
        return (point - targetRectange.center).sqrMagnitude <
               (radius * scaleDrawValue) * (radius * scaleDrawValue);
    }

    public bool IsInside(Vector2 point, float tolerance)
    {
        return point.x > targetRectange.x - tolerance && point.y > targetRectange.y - tolerance &&
               point.x < targetRectange.x + targetRectange.width + tolerance &&
               point.y < targetRectange.y + targetRectange.height + tolerance;
    }

    public override void Draw(Vector2 screenOffset)
    {
        targetRectange = new Rect((int) positionDrawValue.x,
            (int) positionDrawValue.y,
             (int)(sizeDrawValue.x*scaleDrawValue),
            (int) (sizeDrawValue.y * scaleDrawValue));
        if (isHiddenDrawValue || scaleDrawValue == 0)
        {
            return;
        }

        if (imageDrawValue == null)
            throw new System.Exception("imageDrawValue == null");
        if (leftTop != Vector2.zero || rightBottom != Vector2.one)
        {
        }
        else
        {
            GUI.DrawTexture(targetRectange, imageDrawValue);
        }

        base.Draw(screenOffset);
    }
}
