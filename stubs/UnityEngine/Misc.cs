// Stand-in for Unity: Ray, KeyCode, LayerMask, the inspector attributes, Space, SendMessageOptions, Cursor and JsonUtility.
using System;
using System.Text.Json;

namespace UnityEngine {
	/// <summary>
	/// Holds small values and enums: rays, key codes, layer names, inspector attributes and cursor
	/// state. JsonUtility hands objects to System.Text.Json with fields included.
	/// </summary>
	public struct Ray {
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }

		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}

	// Unity's values for the keys the game and the host use.
	public enum KeyCode {
		None = 0, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public struct LayerMask {
		// Layer names by number; the host fills in the game's layers.
		public static readonly string[] layerNames = NewLayerNames();

		static string[] NewLayerNames() {
			string[] names = new string[32];
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
			return names;
		}

		public int value;

		public static int NameToLayer(string layerName) { return Array.IndexOf(layerNames, layerName); }

		public static string LayerToName(int layer) {
			return layer >= 0 && layer < 32 ? layerNames[layer] ?? "" : "";
		}

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public sealed class CreateAssetMenuAttribute : Attribute {
		public string menuName { get; set; }
		public string fileName { get; set; }
		public int order { get; set; }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute {
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	public sealed class HideInInspector : Attribute { }
	public sealed class SerializeField : Attribute { }
	public sealed class ExecuteInEditMode : Attribute { }

	public enum Space { World, Self }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum CursorLockMode { None, Locked, Confined }

	public static class Cursor {
		public static CursorLockMode lockState;
		public static bool visible = true;
	}

	// Unity writes an object's public fields; System.Text.Json does the work.
	public static class JsonUtility {
		static readonly JsonSerializerOptions plain = new JsonSerializerOptions { IncludeFields = true };
		static readonly JsonSerializerOptions pretty = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

		public static string ToJson(object obj) { return ToJson(obj, false); }

		public static string ToJson(object obj, bool prettyPrint) {
			if (obj == null) return "";
			// System.Text.Json also writes public properties and skips private [SerializeField]
			// fields, whereas Unity writes public and [SerializeField] fields but no properties.
			return JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : plain);
		}

		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, plain); }
	}
}
