using UnityEngine;


namespace AllIn1SpriteShader
{
	[ExecuteInEditMode]
	public class SetGlobalTime : MonoBehaviour
	{
		private int globalTime;
		
		// Start is called before the first frame update
		void Start()
		{
			globalTime = Shader.PropertyToID("globalUnscaledTime");
		}

		// Update is called once per frame
		void Update()
		{
			Shader.SetGlobalFloat(globalTime, Time.unscaledTime / 20f);
		}
	}
}
