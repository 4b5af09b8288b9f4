/*
 * Fills three depth layers with randomly placed star sprites cloned from StarObjects and scrolls
 * them every fixed step, wrapping each star to the far edge when it leaves the camera's view.
 * Start reads the visible area from the camera tagged StarfieldCamera, then builds the layers for
 * the chosen Style. The builders fill the parallel count and speed lists that FixedUpdate walks.
 * Nearer layers hold fewer stars and move faster. The wind values XDirection and YDirection scale
 * every layer's speed and can be changed at runtime through UpdateDirection, as StarfieldSimulator
 * does.
 */
using System.Collections.Generic;

using UnityEngine;

using HyperSentinel;

/// <summary>
/// Parallax Stars materialises a field of star sprites
/// (starObjects) that scroll across the screen when
/// enabled.
/// </summary>
public class ParallaxStars : MonoBehaviour
{
  /// <summary>
  /// Chooses which builder Start runs; the two differ only in the size of the back layer and the
  /// sprites drawn on the front layer.
  /// </summary>
  public enum LayerStyle
  {
    Directional = 1,
    Gameplay    = 2
  }

  // Public
  [Header("Stars")]
  public List<GameObject> StarObjects;
  public LayerStyle Style = LayerStyle.Gameplay;
  /// <summary>
  /// Multiplies the base layer speeds while the layers are built; changing it afterwards does not
  /// alter speeds already stored.
  /// </summary>
  public float SpeedFactor = 1.0f;
  [Header("Wind")]
  public float XDirection = 1.0f;
  public float YDirection;

  // Privates
  private string Sorting_Layer_1 = "Parallax1";
  private string Sorting_Layer_2 = "Parallax2";
  private string Sorting_Layer_3 = "Parallax3";

  // Locals
  private Camera m_Camera;
  private Vector2 m_Origin = new Vector2();
  private Vector2 m_Extent = new Vector2();
  private bool m_Hidden;

  // Layers
  private List<GameObject>[] m_Layers =
      {
        new List<GameObject>(),
        new List<GameObject>(),
        new List<GameObject>()
      };
  /// <summary>
  /// Parallel to m_LayerSpeed and to m_Layers by index; entry i is how many stars layer i is built
  /// with.
  /// </summary>
  private List<int> m_LayerCount = new List<int>();
  /// <summary>
  /// Per-layer speed in world units per second, before the wind factors; its count decides how many
  /// layers FixedUpdate moves.
  /// </summary>
  private List<float> m_LayerSpeed = new List<float>();

  public bool IsHidden
  {
    get
    {
      return m_Hidden;
    }
  }

  //
  //  MonoBehaviour Methods
  //
  void Start()
  {
    GameObject cameraObj = GameObject.FindWithTag("StarfieldCamera");
    m_Camera = cameraObj.GetComponent<Camera>();
    // Bottom-left and top-right of the camera view in world space, pulled in 1% at top and bottom;
    // stars are spawned and wrapped inside this box.
    m_Origin = m_Camera.ViewportToWorldPoint(new Vector3(0, 0.01f, 0));
    m_Extent = m_Camera.ViewportToWorldPoint(new Vector3(1, 0.99f, 0));

    // Any other Style value builds no layers, leaving the field empty.
    switch(Style)
    {
      case LayerStyle.Gameplay:
        BuildLayersGameplay();
        break;
      case LayerStyle.Directional:
        BuildLayersDirectional();
        break;
    }
  }

  /// <summary>
  /// Moves every built layer each fixed step; an empty StarObjects list builds none, so nothing
  /// moves.
  /// </summary>
  void FixedUpdate()
  {
    // Counting by m_LayerSpeed rather than m_Layers means nothing moves until a builder has run.
    for(int i = 0; i < m_LayerSpeed.Count; i++)
      MoveLayer(m_Layers[i], m_LayerSpeed[i]);
  }

  //
  //  Public Methods
  //

  public void HideStars()
  {
    // Deactivating the object also stops FixedUpdate, so hidden stars keep their positions until
    // shown again.
    this.gameObject.SetActive(false);
    m_Hidden = true;
  }

  public void ShowStars()
  {
    this.gameObject.SetActive(true);
    m_Hidden = false;
  }

  public void ScaleStars(float scale)
  {
    // The wrap box is re-read from the camera after its scale changes; stars left outside the new
    // box are moved to the opposite edge on the next step.
    m_Camera.transform.localScale = new Vector3(scale, scale, 1f);
    m_Origin = m_Camera.ViewportToWorldPoint(new Vector3(0, 0.01f, 0));
    m_Extent = m_Camera.ViewportToWorldPoint(new Vector3(1, 0.99f, 0));
  }

  /// <summary>
  /// Sets the wind multipliers MoveLayer reads on every step; 0 on an axis stops motion along it,
  /// and a negative value reverses it.
  /// </summary>
  public void UpdateDirection(float xDirection, float yDirection = 0f)
  {
    this.XDirection = xDirection;
    this.YDirection = yDirection;
  }

  //
  //  Privates
  //
  private void BuildLayersDirectional()
  {
    if(StarObjects.Count == 0) return;

    // Three layers, front to back: 10, 20 and 30 stars at 220, 110 and 40 units per second times
    // SpeedFactor.
    m_LayerCount.Add(10);
    m_LayerSpeed.Add(220.0f * SpeedFactor);

    m_LayerCount.Add(20);
    m_LayerSpeed.Add(110.0f * SpeedFactor);

    m_LayerCount.Add(30);
    m_LayerSpeed.Add(40.0f * SpeedFactor);

    for(int i = 0;  i <= m_LayerCount.Count - 1; i++)
    {
      // Layer index 0 to 2 maps to sorting layers Parallax1 to Parallax3.
      string layerName = Sorting_Layer_1;
      switch (i) {
        case 0: layerName = Sorting_Layer_1; break;
        case 1: layerName = Sorting_Layer_2; break;
        case 2: layerName = Sorting_Layer_3; break;
      }

      for(int j = 0; j < m_LayerCount[i]; j++)
      {
        string starName  = "star-dot";

        switch (i) 
        {
          case 0:
            // Random.Range with int arguments excludes the upper bound, so this picks 0 or 1 with
            // even odds.
            switch(Random.Range(0, 2))
            {
              case 0: starName = "star-dot-mid"; break;
              case 1: starName = "star-dot-big"; break;
            }
            break;
          case 1:
            switch(Random.Range(0, 2))
            {
              case 0: starName = "star-dot";     break;
              case 1: starName = "star-dot-mid"; break;
            }
            break;
          case 2:
            switch(Random.Range(0, 3))
            {
              case 0: starName = "star-dot";  break;
              case 1: starName = "star-dot2"; break;
              case 2: starName = "star-dot3"; break;
            }
            break;
        }

        AddStar(i, starName, layerName);
      }
    }
  }

  private void BuildLayersGameplay()
  {
    if(StarObjects.Count == 0) return;

    // Same speeds as the directional field, but the back layer holds 35 stars.
    m_LayerCount.Add(10);
    m_LayerSpeed.Add(220.0f * SpeedFactor);

    m_LayerCount.Add(20);
    m_LayerSpeed.Add(110.0f * SpeedFactor);

    m_LayerCount.Add(35);
    m_LayerSpeed.Add(40.0f * SpeedFactor);

    for(int i = 0;  i <= m_LayerCount.Count - 1; i++)
    {
      string layerName = Sorting_Layer_1;
      switch (i) {
        case 0: layerName = Sorting_Layer_1; break;
        case 1: layerName = Sorting_Layer_2; break;
        case 2: layerName = Sorting_Layer_3; break;
      }

      for(int j = 0; j < m_LayerCount[i]; j++)
      {
        string starName  = "star-dot";

        switch (i) 
        {
          case 0:
            // Values 0 to 4 give five outcomes but only four are listed, so 4 keeps the default
            // "star-dot"; each of the five sprites has a 1-in-5 chance.
            switch(Random.Range(0, 5))
            {
              case 0: starName = "star-long3";   break;
              case 1: starName = "star-long";    break;
              case 2: starName = "star-long2";   break;
              case 3: starName = "star-dot-big"; break;
            }
            break;
          case 1:
            switch(Random.Range(0, 2))
            {
              case 0: starName = "star-dot";     break;
              case 1: starName = "star-dot-mid"; break;
            }
            break;
          case 2:
            switch(Random.Range(0, 3))
            {
              case 0: starName = "star-dot";  break;
              case 1: starName = "star-dot2"; break;
              case 2: starName = "star-dot3"; break;
            }
            break;
        }

        AddStar(i, starName, layerName);
      }
    }
  }

  private void AddStar(int layer, string starName, string sortingLayer)
  {
    // Prefab names are compared case-insensitively; if none matches, no star is added and the
    // layer ends up smaller than its count.
    GameObject starObject = StarObjects.Find(s => s.name.ToLower() == starName.ToLower());
    if(starObject != null)
    {
      // Float Random.Range includes both ends, so a star may start exactly on an edge of the wrap
      // box.
      var x = Random.Range(m_Origin.x, m_Extent.x);
      var y = Random.Range(m_Origin.y, m_Extent.y);

      GameObject star = GameObject.Instantiate(starObject);
      star.transform.parent = this.transform;
      star.transform.position = new Vector3(x, y, 0f);
      star.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
      star.layer = LayerMask.NameToLayer("StarField");

      var spr = star.GetComponent<SpriteRenderer>();
      spr.sortingLayerName = sortingLayer;

      // Only stars in m_Layers are moved, and a star's layer index fixes its speed for as long as
      // it exists.
      m_Layers[layer].Add(star);
    }
  }

  private void MoveLayer(List<GameObject> layer, float speed)
  {
    float x,y;
    // Inside FixedUpdate Time.deltaTime returns the fixed timestep, capped here at one second;
    // e.g. 220 × 1 × 0.02 moves a front-layer star 4.4 units per step.
    float time = (Time.deltaTime > 1.0f) ? 1.0f : Time.deltaTime;
    foreach(GameObject item in layer)
    {
      x = item.transform.position.x + (this.XDirection * speed * (time));
      y = item.transform.position.y + (this.YDirection * speed * (time));
      item.transform.position = ClampToViewport(new Vector2(x, y));
    }
  }

  private Vector3 ClampToViewport(Vector2 position)
  {
    float x = position.x;
    float y = position.y;

    // Wraps each axis on its own: past the left or bottom edge jumps to the right or top, past the
    // right or top to the left or bottom. The < tests run first, and since Origin lies below
    // Extent a jumped value cannot trip the > test on the same axis.
    if (x < m_Origin.x) x = m_Extent.x;
    if (y < m_Origin.y) y = m_Extent.y;
    if (x > m_Extent.x) x = m_Origin.x;
    if (y > m_Extent.y) y = m_Origin.y;

    return new Vector3(x, y, 0f);
  }
}
