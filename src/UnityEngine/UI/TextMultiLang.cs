/*
 * Extends the UI Text component with translated text and inline emoji. Start keeps the authored
 * text as a key and shows its translation, and LateUpdate translates it again whenever the current
 * language changes. A dirty-vertices callback set up in Awake turns [e:N] markers into sized quad
 * tags. OnPopulateMesh then writes the matching sprite's UVs into the uv1 channel of those quads'
 * vertices and clears uv0.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine.UI{
	[AddComponentMenu("UI/TextMultiLang")]
	public class TextMultiLang : Text {
		public bool emoji;
		public Emojis emojis;
		public float emojiScale = 1;

		private string srcText;
		private string prevLng;

		protected override void OnPopulateMesh (VertexHelper mh)
		{
			if( font == null ){
				return;
			}

			base.OnPopulateMesh(mh);

			if( supportRichText && emoji ) {
				Dictionary<int, Sprite> matchIndexSpriteDict = new Dictionary<int, Sprite>();
				// Each key is the character offset of a quad tag in text, and each value is the
				// sprite at that tag's id.
				foreach( Match m in Regex.Matches(text, @"<quad size=\d+ id=(\d+)>") ) {
					matchIndexSpriteDict[m.Index] = emojis.emojis[System.Convert.ToInt32(m.Groups[1].Value)];
				}

				List<UIVertex> verts = new List<UIVertex>();
				mh.GetUIVertexStream(verts);
				for(int i = 0;i < verts.Count;i++) {
					// The stream is a triangle list with six vertices per glyph quad, so i/6 is
					// the quad number, e.g. vertices 12 to 17 give 2; that number is the lookup
					// key.
					int vertIndex = i / 6;

					Sprite sprite;
					if( !matchIndexSpriteDict.TryGetValue(vertIndex, out sprite) ) {
						continue;
					}
					
					// The six vertices take sprite.uv corners 0, 1, 3, 3, 2, 0 in that order.
					switch( i % 6 ) {
						case 0:
							UIVertex vert0 = verts[i];
							vert0.uv1 = sprite.uv[0];
							vert0.uv0 = Vector2.zero;
							verts[i] = vert0;
							break;
						case 1:
							UIVertex vert1 = verts[i];
							vert1.uv1 = sprite.uv[1];
							vert1.uv0 = Vector2.zero;
							verts[i] = vert1;
							break;
						case 2:
							UIVertex vert2 = verts[i];
							vert2.uv1 = sprite.uv[3];
							vert2.uv0 = Vector2.zero;
							verts[i] = vert2;
							break;
						case 3:
							UIVertex vert3 = verts[i];
							vert3.uv1 = sprite.uv[3];
							vert3.uv0 = Vector2.zero;
							verts[i] = vert3;
							break;
						case 4:
							UIVertex vert4 = verts[i];
							vert4.uv1 = sprite.uv[2];
							vert4.uv0 = Vector2.zero;
							verts[i] = vert4;
							break;
						case 5:
							UIVertex vert5 = verts[i];
							vert5.uv1 = sprite.uv[0];
							vert5.uv0 = Vector2.zero;
							verts[i] = vert5;
							break;
					}
				}

				mh.Clear();
				mh.AddUIVertexTriangleStream(verts);
			}
		}

		protected override void Awake ()
		{
			this.RegisterDirtyVerticesCallback(delegate {
				if( emoji && supportRichText ) {
					string newText = text;
					newText = Regex.Replace(newText, @"(\[e:(\d+)\])", (Match m)=>{
						int id = System.Convert.ToInt32(m.Groups[2].Value);
						if( id >= emojis.emojis.Length ){
							return m.Groups[0].Value;
						}

						Sprite sp = emojis.emojis[id];
						// The size is fontSize times emojiScale rounded down, e.g. 30 and 1.2 give
						// 36; an id not below emojis.emojis.Length leaves the literal marker in
						// place.
						return string.Format("<quad size={0} id={1}>", Mathf.FloorToInt(fontSize*emojiScale), id);
					});

					newText = Regex.Replace(newText, @"<quad size=\d+ id=(\d+)>", (Match m)=>{
						return string.Format("<quad size={0} id={1}>", Mathf.FloorToInt(fontSize*emojiScale), m.Groups[1].Value);
					});

					// Assigning text marks the vertices dirty and fires this callback again; the
					// comparison ends that loop once the text stops changing.
					if( newText != text ){
						text = newText;
					}
				}
			});

			if(FuckXiaomi2a.loseWord){
				if(this.font!= FuckXiaomi2a.fuckXiaomi2a && this.font.name == "Arial"){
					this.font = FuckXiaomi2a.fuckXiaomi2a;
				}
			}
			base.Awake();
		}

		protected override void Start ()
		{
			if( emoji && material != null ) {
				// The material is copied so the emoji texture is set on this instance's material
				// and not on the shared one.
				this.material = new Material(this.material);
				this.material.SetTexture("_EmojiTex", emojis.emojis[0].texture);
			}

			// The text is kept only the first time, so srcText stays the translation key even
			// though text is replaced below.
			if( srcText==null ){
				srcText = text;
			}

			prevLng = Lng.GetCurLang();
			text = Lng.GetText(srcText);
			base.Start();
		}

		void LateUpdate(){
			// 处理页面运行中的语言变化
			if( Lng.GetCurLang() != prevLng && Application.isPlaying ){
				prevLng = Lng.GetCurLang();
				text = Lng.GetText(srcText);
			}
		}
	}

}
