/*
 * Keeps the game's shared GUI look: static colours, plus styles and per-ship-type styles built
 * once by init_GUI from a skin. It also has helpers that draw progress bars and a scrolling code
 * listing, and that fill or tint textures. init_GUI must run before draw_progress_bar or the built
 * styles are used, and init must supply the GameManager before show_code.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class ship_style
{
	public string name;
	public Color color;
	public GUIStyle box;
	public GUIStyle header;
		
	public ship_style(string a_name, Color a_color, GUIStyle a_box, GUIStyle a_header)
	{
		name = a_name;
		color = a_color;
		box = a_box;
		header = a_header;
	}

}

[Serializable]
public class GUIHelper : ScriptableObject {

    /// <summary>
    /// Guards init_GUI so styles and textures are created only on the first call; later calls, even
    /// with another skin, change nothing.
    /// </summary>
    public bool is_initialized = false;
	
	public static string player_name = "Trainee";
	public static Color primary_color = new Color(0, 0.87f, 1);
	public static string primary_color_hex = "#00def5";
	public static Color caution_color = new Color(1, 0.6f, 0);
	public static string caution_color_hex = "#ff9900";
	public static Color enemy_color = new Color(0.69f, 0.22f, 0);
	public static Color system_color = new Color(0, 0.52f, 0.21f);
	
	public static GUIHelper Instance;

	public GUIStyle insetBox;
	public GUIStyle insetOptBox;
	public GUIStyle dimBox;
	public GUIStyle smallButton;
	public GUIStyle cautionButton;
	public GUIStyle smallCautionButton;
	public GUIStyle bigHeaderSystem;
	public static float small_button_width = 200;
	
	Texture2D box_texture;
	Texture2D dim_texture;
	Texture2D hover_texture;
	public Texture2D fade_texture;
	
	Texture2D progress_texture;
	GUIStyle progress_style;
	
	
	
	GameManager GM;
	
	Vector2 codeScrollPosition;
	
	/// <summary>
	/// Filled by init_GUI with entries for None, Player, Enemy and Drone; the Player entry takes
	/// player_name as it was at that call.
	/// </summary>
	public Dictionary<ShipType, ship_style> shipStyles = new Dictionary<ShipType, ship_style>();

	public void Awake()
	{
		Instance = this;
	}
	
	public void init(GameManager theGM)
	{
		GM = theGM;
	}
		
	public void  OnEnable () {
	}
	
	public void init_GUI(GUISkin skin)
	{
		if(!is_initialized)
		{
			is_initialized = true;
			
			GUI.skin = skin;
			
			fade_texture = new Texture2D(1, 1);
			set_color(fade_texture, new Color(0, 0, 0));
			
			progress_texture = new Texture2D(1, 1);
			progress_style = new GUIStyle();
			progress_style.normal.background = progress_texture;
			progress_style.alignment = TextAnchor.MiddleLeft;
			
			insetBox = new GUIStyle(GUI.skin.box);
			insetBox.margin = new RectOffset(15, 15, 10, 10);
			insetBox.padding = new RectOffset(10, 10, 10, 10);
			
			dim_texture = new Texture2D(1, 1);
			set_color(dim_texture, new Color(0, 0, 0, .7f));
			// GetStyle hands back the skin's own DimBox style, so these edits change it for every
			// user of the skin, unlike the copies made with new GUIStyle.
			dimBox = GUI.skin.GetStyle("DimBox");
			dimBox.normal.background = dim_texture;
			dimBox.normal.textColor = enemy_color;
			
			hover_texture = new Texture2D(1, 1);
			set_color(hover_texture, new Color(0, 0, 0, .7f));
			
			insetOptBox = new GUIStyle(insetBox);
			insetOptBox.margin = new RectOffset(15, 15, 5, 5);
			insetOptBox.normal.background = hover_texture;
			
			bigHeaderSystem = new GUIStyle(GUI.skin.GetStyle("BigHeader"));
			bigHeaderSystem.normal.textColor = system_color;
			
			GUIStyle header;
			
			shipStyles[ShipType.None] = new ship_style("Unknown", 
				new Color(0.6f, 0.6f, 0.6f), GUI.skin.box,
				GUI.skin.GetStyle("OptionHeader"));

			
			header = GUI.skin.GetStyle("OptionHeader");
			GUIStyle player_header = new GUIStyle(header);
			player_header.normal.textColor = primary_color;
			shipStyles[ShipType.Player] = new ship_style(player_name, 
				primary_color, GUI.skin.box,
				player_header);
				
			GUIStyle enemy_header = new GUIStyle(header);
			enemy_header.normal.textColor = enemy_color;
			shipStyles[ShipType.Enemy] = new ship_style("Enemy", 
				enemy_color, GUI.skin.box,
				enemy_header);
			
			GUIStyle drone_header = new GUIStyle(header);
			drone_header.normal.textColor = caution_color;
			shipStyles[ShipType.Drone] = new ship_style("Drone", 
				caution_color, GUI.skin.box,
				drone_header);
				
			smallButton = new GUIStyle(GUI.skin.button);
			// The int cast drops the fraction, so font size 20 becomes 14; a fixedHeight of 0
			// stays 0.
			smallButton.fontSize = (int)(smallButton.fontSize * 0.7f);
			smallButton.fixedHeight *= 0.7f;
				
			cautionButton = new GUIStyle(GUI.skin.button);
			cautionButton.normal.textColor = caution_color;
			// Multiplying a Color by a float scales alpha too, so hover text is drawn at 0.9 alpha
			// and active text at 0.75.
			cautionButton.hover.textColor = caution_color * 0.9f;
			cautionButton.active.textColor = caution_color * 0.75f;
			
			// Keeps the caution text colours but takes smallButton's reduced font size and height,
			// so smallButton must be built first.
			smallCautionButton = new GUIStyle(cautionButton);
			smallCautionButton.fontSize = smallButton.fontSize;
			smallCautionButton.fixedHeight = smallButton.fixedHeight;
		}
        
        
	}
	
	/// <summary>
	/// Draws the filled part in color and the rest with a clear background, as two boxes in the
	/// caller's current layout group. For example, width 200 with complete 0.25 gives boxes 50 and
	/// 150 wide; complete outside 0..1 is clamped.
	/// </summary>
	public void draw_progress_bar(float width, float height, float complete, Color color, float top_margin)
	{
		complete = Mathf.Clamp(complete, 0, 1);
		progress_style.margin.top = (int) top_margin;

		// The one progress texture is recoloured before each box, so a single style serves both
		// parts.
		set_color(progress_texture, color);
		GUILayout.Box("", progress_style, GUILayout.Width(width*complete), GUILayout.Height(height));
		set_color(progress_texture, Color.clear);
		GUILayout.Box("", progress_style, GUILayout.Width(width*(1.0f - complete)), GUILayout.Height(height));
	}
	
	/// <see cref="http://answers.unity3d.com/questions/238382/changing-the-color-of-a-single-image-through-scrip.html"/>
    public void set_color(Texture2D texture, Color color)
	{
		// Writes color into every pixel, then Apply uploads the change; the textures built here
		// are all 1x1.
		for(int y = 0; y < texture.height; y++)
        {
			for(int x = 0; x < texture.width; x++)
            {
				texture.SetPixel(x, y, color);
			}
		}
		
		texture.Apply();
	}
	
	public Texture2D copy_texture(Texture2D source_tex)
	{
		// Builds a new texture of the same size holding the source's pixels, leaving the source
		// unchanged.
		Color32[] tex_colors = source_tex.GetPixels32();

		Texture2D t = new Texture2D(source_tex.width, source_tex.height);
		t.SetPixels32(tex_colors);
		t.Apply();
		
		return t;
	}
	
	//tints the texture with color
	public Texture2D tint_texture(Texture2D source_tex, Color color)
	{
		// Edits source_tex in place and returns that same object. Each pixel becomes the tint
		// scaled by the source alpha, with alpha kept; for example, alpha 0.5 with a red tint
		// gives (0.5, 0, 0, 0.5).
		for(int y = 0; y < source_tex.height; y++)
		{
			for(int x = 0; x < source_tex.width; x++)
			{
				Color new_color = source_tex.GetPixel(x, y);
				
				Color final_color = Color.clear;
				
				final_color.r = new_color.a * color.r;
				final_color.g = new_color.a * color.g;
				final_color.b = new_color.a * color.b;
				final_color.a = new_color.a;
				
				source_tex.SetPixel(x, y, final_color);
			}
		}
		source_tex.Apply();
		return source_tex;
	}
	
	public bool show_code(int level, float width, bool show_close, AudioSource close_sound)
	{
		bool show = true;
		
		// A negative level draws nothing and returns false; otherwise the result stays true until
		// the Close button, when shown, is clicked.
		if(level >= 0)
		{
			string[] lines = GM.code_info[level].lines;
			
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUILayout.BeginVertical("box", GUILayout.Width(width));
			GUILayout.Label(GUIHelper.player_name + " Code — " + GM.code_info[level].name + ".sc", "SmallHeader");
			
			GUILayout.BeginVertical(insetBox);
			{
				// The scroll offset is kept in a field so it carries over between GUI passes; all
				// levels share it.
				codeScrollPosition = GUILayout.BeginScrollView(codeScrollPosition);
				foreach(string line in lines)
				{
					GUILayout.Label(line, "CodeText");
				}
				GUILayout.EndScrollView();
			}
			GUILayout.EndVertical();
			
			if(show_close && GUILayout.Button("Close"))
			{
				show = false;
				if (close_sound) close_sound.Play();
			}
			
			GUILayout.EndVertical();
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.FlexibleSpace();
		}
		else
		{
			show = false;
		}
		
		return show;
	}
}
