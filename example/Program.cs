// The start: plays the engine's part. Loads the Menu scene, then reads commands, one a line, until quit or
// the input's end:
//   OBJECT METHOD [ARG...]  calls the method on the first of the object's scripts that has one with that many
//                           parameters (true/false, numbers, enum names, object names)
//   key NAME                presses a key for the next frame
//   wait SECONDS            runs 0.02 s frames for that long
//   show [OBJECT]           the object's state, or the scene's
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Engine;
using UnityEngine;
using Object = UnityEngine.Object;

Scenes.Register();
Host.Load(Constants.MENU_SCENE);
string line;
while (!Host.quit && (line = Console.ReadLine()) != null)
{
	string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	try
	{
		switch (words.FirstOrDefault())
		{
		case null:
			break;
		case "quit":
			return;
		case "key":
			Host.Press(Enum.Parse<KeyCode>(words[1]));
			break;
		case "wait":
			Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
			break;
		case "show" when words.Length == 1:
			Console.WriteLine($"scene {Host.scene}, time scale {Time.timeScale}, audio pause {AudioListener.pause}, quality level {QualitySettings.GetQualityLevel()}");
			Console.WriteLine("PlayerPrefs: " + string.Join(", ", PlayerPrefs.ints.Select(p => $"{p.Key} = {p.Value}")));
			Console.WriteLine("active: " + string.Join(", ", Host.objects.Where(g => g.activeInHierarchy).Select(g => g.name)));
			break;
		case "show":
			Show(Find(words[1]));
			break;
		default:
			Call(Find(words[0]), words[1], words.Skip(2).ToArray());
			break;
		}
	}
	catch (Exception e)
	{
		Console.WriteLine("? " + e.Message);
	}
}

// An active object before an inactive one of the same name.
GameObject Find(string name) =>
	Host.objects.Where(g => g.name == name).OrderBy(g => !g.activeInHierarchy).FirstOrDefault() ?? throw new Exception("no object " + name);

void Call(GameObject target, string method, string[] args)
{
	foreach (Component c in target.components.ToList())
	{
		MethodInfo m = Host.Method(c.GetType(), method, args.Length);
		if (m != null && c is MonoBehaviour)
		{
			Host.Call(c, method, m.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray());
			return;
		}
	}
	Console.WriteLine($"? {target.name} has no {method} of {args.Length} parameters");
}

object Convert(string word, Type type)
{
	if (type.IsEnum)
		return Enum.Parse(type, word);
	if (type.IsPrimitive || type == typeof(string))
		return System.Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
	GameObject g = Find(word);
	if (type == typeof(GameObject))
		return g;
	if (type == typeof(Collision))
		return new Collision { collider = g.GetComponent<Collider>(), rigidbody = g.GetComponent<Rigidbody>() };
	return g.components.FirstOrDefault(type.IsInstanceOfType);
}

void Show(GameObject g)
{
	Console.WriteLine($"{g.name}: {(g.activeSelf ? "active" : "inactive")}, position {g.transform.position}, rotation {g.transform.rotation}");
	foreach (Component c in g.components.Where(c => c is not Transform))
	{
		Type t = c.GetType();
		var fields = t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
			.Where(f => Plain(f.FieldType) && Own(f.DeclaringType)).Select(f => $"{f.Name} = {f.GetValue(c)}");
		var properties = t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
			.Where(p => p.GetIndexParameters().Length == 0 && Plain(p.PropertyType) && Own(p.DeclaringType)).Select(p => $"{p.Name} = {p.GetValue(c)}");
		Console.WriteLine($"  {t.Name}: {string.Join(", ", fields.Concat(properties))}");
	}
}

bool Plain(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(Vector3) || t == typeof(Quaternion) || t == typeof(Color);

bool Own(Type t) => t != typeof(Object) && t != typeof(Component);
