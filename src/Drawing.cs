/*
 * Draws straight lines in the immediate-mode GUI by stretching and rotating a one-pixel texture
 * through GUI.matrix. Every overload passes down to the Vector2, Color and width version, with
 * GUI.contentColor and width 1 as defaults. The Rect overloads draw the diagonal from (x, y) to
 * (x+width, y+height).
 */
using UnityEngine;

public class Drawing
{
  public static Texture2D lineTex;
  
  public static void DrawLine(Rect rect) { DrawLine(rect, GUI.contentColor, 1.0f); }
  public static void DrawLine(Rect rect, Color color) { DrawLine(rect, color, 1.0f); }
  public static void DrawLine(Rect rect, float width) { DrawLine(rect, GUI.contentColor, width); }
  public static void DrawLine(Rect rect, Color color, float width) 
  {
    DrawLine(new Vector2(rect.x,rect.y), new Vector2(rect.x+rect.width,rect.y+rect.height), color, width);
  }
  
  public static void DrawLine(Vector2 pointA, Vector2 pointB) { DrawLine(pointA, pointB, GUI.contentColor, 1.0f); }
  public static void DrawLine(Vector2 pointA, Vector2 pointB, Color color) { DrawLine(pointA, pointB, color, 1.0f); }
  public static void DrawLine(Vector2 pointA, Vector2 pointB, float width) { DrawLine(pointA, pointB, GUI.contentColor, width); }
  public static void DrawLine(Vector2 pointA, Vector2 pointB, Color color, float width)
  {
    Matrix4x4 matrix = GUI.matrix;
    
    if (!lineTex) { lineTex = new Texture2D(1,1); }
    
    Color savedColor = GUI.color;
    GUI.color = color;
    
    // Vector3.Angle gives an unsigned angle from 0 to 180 degrees, so the sign is flipped when
    // pointA.y exceeds pointB.y.
    float angle = Vector3.Angle(pointB-pointA, Vector2.right);
    if (pointA.y > pointB.y) { angle = -angle; }
    
    // The 1x1 quad is scaled to segment length by width before the rotation about pointA. The
    // pivot at y+0.5 keeps the thickness centred on the pixel's middle.
    GUIUtility.ScaleAroundPivot(new Vector2((pointB-pointA).magnitude,width),new Vector2(pointA.x,pointA.y+0.5f));
    GUIUtility.RotateAroundPivot(angle, pointA);
    GUI.DrawTexture(new Rect(pointA.x, pointA.y, 1, 1), lineTex);
    
    // Restoring the matrix and colour keeps later GUI calls unaffected by this line's transform.
    GUI.matrix = matrix;
    GUI.color = savedColor;
  }

}
