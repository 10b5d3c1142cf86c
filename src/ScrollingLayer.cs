/*
 * Stretches a quad to the camera's visible width and scrolls its texture vertically each frame at
 * an adjustable speed, on a sorting layer picked by enum name.
 */
using UnityEngine;
public class ScrollingLayer : MonoBehaviour
{
	public enum SortLayer
	{
		Background
		,MovingLayer
	}
	public Renderer mainRenderer;
	public int orderInLayer;
	public float startingSpeed;
	public SortLayer layer;
	private Vector2 offset;
	private float width;
	private void Start()
	{
		offset = mainRenderer.material.mainTextureOffset;
		width = mainRenderer.bounds.size.x;
		float viewHeight = Camera.main.orthographicSize * 2f;
		// Width comes from height and aspect ratio, e.g. orthographic size 5 on 1080x1920 gives 10
		// / 1920 * 1080 = 5.625 units.
		float viewWidth = viewHeight / Screen.height * Screen.width;
		Vector3 localScale = transform.localScale;
		localScale.x = viewWidth / width;
		transform.localScale = localScale;
		mainRenderer.sortingOrder = orderInLayer;
		mainRenderer.sortingLayerName = layer.ToString();
	}
	private void Update()
	{
		offset.y += startingSpeed * Time.deltaTime;
		mainRenderer.material.SetTextureOffset("_MainTex", offset);
	}
	public void SetSpeed(float speed)
	{
		startingSpeed = speed;
	}
}
