/*
 * A group that draws one texture stretched over its box. Setting the texture sizes the box to the
 * texture's pixel size, or to a part of it after SetTextureCoords. Draw records the on-screen
 * rectangle in targetRectangle, draws the texture, then draws any children. The hit tests use that
 * recorded rectangle, so they reflect the last Draw call.
 */
using UnityEngine;

public class D2Image : D2Group
{
    private Texture2D image;
    /// <summary>
    /// Captured in PreUpdate, so Draw uses the texture as of the last pass.
    /// </summary>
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
            // Any new image resets the texture coordinates to the full texture, from (0,0) to
            // (1,1).
            leftTop = Vector2.zero;
            rightBottom = Vector2.one;
            image = value;
            if (image == null)
            {
                throw new System.Exception("Image can't be null");
            }

            // The box takes the texture's pixel size, so an image is drawn at 1:1 when the final
            // scale is 1.
            Size = new Vector2(image.width, image.height);
        }
    }

    public string TexturePath { get; set; }

    public void SetTextureCoords(Vector2 leftTop, Vector2 rightBottom)
    {
        this.leftTop = leftTop;
        this.rightBottom = rightBottom;
        // The box shrinks to the chosen part of the texture by scaling the pixel size by the span
        // rightBottom - leftTop.
        Size = new Vector2(image.width, image.height).multiply(rightBottom - leftTop);
    }

    public override void PreUpdate()
    {
        base.PreUpdate();
        imageDrawValue = image;
    }

    public Rect targetRectangle;

    public bool IsWithinRadius(Vector2 point, float radius)
    {
        // Compares squared distances to skip a square root; the radius grows with the drawn scale,
        // so radius 10 at scale 2 accepts points closer than 20 to the center.
        return (point - targetRectangle.center).sqrMagnitude <
               (radius * scaleDrawValue) * (radius * scaleDrawValue);
    }

    public bool IsInside(Vector2 point, float tolerance)
    {
        // Strict comparisons on a rectangle grown by tolerance on every side, so a tolerance of 0
        // excludes the edge itself.
        return point.x > targetRectangle.x - tolerance && point.y > targetRectangle.y - tolerance &&
               point.x < targetRectangle.x + targetRectangle.width + tolerance &&
               point.y < targetRectangle.y + targetRectangle.height + tolerance;
    }

    public override void Draw(Vector2 screenOffset)
    {
        // The rectangle is recorded before the hidden check, so the hit tests keep working on
        // hidden or zero-scale images; the casts truncate every value to whole pixels.
        targetRectangle = new Rect((int) positionDrawValue.x,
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
            GUI.DrawTexture(targetRectangle, imageDrawValue);
        }

        base.Draw(screenOffset);
    }
}
