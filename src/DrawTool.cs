/*
 * A pen that moves to a screen position and paints into PainterCanvas; it shows itself while
 * drawing and hides on EndDraw.
 */
using UnityEngine;

public class DrawTool : MonoBehaviour
{
    public RenderTexturePainter PainterCanvas;
    public Color PenColor;
    public float PenScale = 1f;

    Transform _triggerPos;
    public void Draw(Vector3 position)
    {
        transform.position = Camera.main.ScreenToWorldPoint(position);
        this.gameObject.SetActive(true);
        PainterCanvas.Drawing(position);
    }

    public void EndDraw()
    {
        // Only an active pen ends a stroke, so repeated EndDraw calls reach the canvas once.
        if (this.gameObject.activeSelf)
        {
            PainterCanvas.EndDraw();
            this.gameObject.SetActive(false);
        }
    
       
    }

    void Awake()
    {
        PainterCanvas.penColor = PenColor;
        PainterCanvas.brushScale = PenScale;
        _triggerPos = transform.Find("TriggerPos");
    }
    public void ChangeColor(Color color)
    {
        PenColor = color;
        PainterCanvas.penColor = PenColor;
        PainterCanvas.brushScale = PenScale;
    }
    public void SetErase(bool isErase)
    {
        PainterCanvas.isErase = isErase;
        // Erasing uses a brush 0.3 larger, so a PenScale of 1 gives 1.3.
        PainterCanvas.brushScale = isErase ? PenScale+0.3f : PenScale;
    }
}
