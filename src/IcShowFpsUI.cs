using UnityEngine;
using System.Collections;

public class IcShowFpsUI :MonoBehaviour {
	public Rect startRect = new Rect(10, 10, 75, 50); // The rect the window is initially displayed at.
	public bool updateColor = true; // Do you want the color to change if the FPS gets low
	public bool allowDrag = true; // Do you want to allow the dragging of the FPS window
	public float frequency = 0.5F; // The update frequency of the fps
	public int nbDecimal = 1; // How many decimal do you want to display
	
	private float accum; // FPS accumulated over the interval
	private int frames; // Frames drawn over the interval
	private Color color = Color.white; // The color of the GUI, depending of the FPS ( R < 15, Y < 25, G >= 25 )
	private string sFPS = string.Empty; // The fps formatted into a string.
	private GUIStyle style; // The style the text will be displayed at, based en defaultSkin.label.
	private UILabel m_lab;

	void Start()
	{
		m_lab = GetComponentInChildren<UILabel>();
		if(m_lab != null)
		{
			StartCoroutine(FPS());
		}
	}

	void Update(){
		// Sums instantaneous FPS scaled by timeScale; the average is taken later in FPS().
		accum += Time.timeScale / Time.deltaTime;
		++frames;
	}

	IEnumerator FPS() {
		// Infinite loop executed every "frenquency" secondes.
		while (true) {
			// Update the FPS
			float fps = accum/frames;
			// The decimals are clamped to 0 to 10, for example "f1" gives "59.8".
			sFPS = fps.ToString("f"+Mathf.Clamp(nbDecimal, 0, 10));
			
			// Colour thresholds: at least 25 is green, at least 15 is yellow, anything lower is
			// red.
			color = (fps >= 25)?Color.green:((fps >= 15)?Color.yellow:Color.red);
			color.a = 0.5f;
			
			// Resets the sums so each reading covers only the last interval.
			accum = 0.0F;
			frames = 0;

			m_lab.text = sFPS + " FPS";
			m_lab.color = color;

            yield return new WaitForSeconds(frequency);
		}
	}
}
