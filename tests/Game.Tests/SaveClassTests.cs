/*
 * Round-trips every concrete InteractiveObjectSave subclass in the assembly through its JSON,
 * through Clone and through Set. Each public instance field of a sampled type is filled with a
 * fixed value, and the id and those values must come back on all three copies.
 */
using System;
using System.Linq;
using System.Reflection;
using Xunit;

public class SaveClassTests : GameTest
{
	/// <summary>
	/// Gives one fixed non-default value per supported field type and null for any other type;
	/// fields of other types are left out of the check.
	/// </summary>
	static object Sample(Type type)
	{
		if (type == typeof(int)) return 7;
		if (type == typeof(float)) return 2.5f;
		if (type == typeof(bool)) return true;
		if (type == typeof(string)) return "x";
		if (type == typeof(DateTime)) return new DateTime(2020, 5, 6, 7, 8, 9);
		return null;
	}

	[Fact]
	public void EverySaveClassComesBackFromItsJsonAndItsCloneWithItsFields()
	{
		Type[] saves = typeof(InteractiveObjectSave).Assembly.GetTypes()
			.Where(t => t.IsSubclassOf(typeof(InteractiveObjectSave)) && !t.IsAbstract).ToArray();
		// Fails if the reflection scan finds 40 types or fewer, so a filter that matches nothing
		// cannot pass by checking nothing.
		Assert.True(saves.Length > 40);
		foreach (Type type in saves)
		{
			InteractiveObjectSave save = (InteractiveObjectSave)Activator.CreateInstance(type);
			save.id = "object_1";
			// Skips fields declared on SaveObjectDictionaryValue<string>, as well as fields Sample
			// has no value for.
			FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => f.DeclaringType != typeof(SaveObjectDictionaryValue<string>) && Sample(f.FieldType) != null).ToArray();
			foreach (FieldInfo field in fields)
			{
				field.SetValue(save, Sample(field.FieldType));
			}

			InteractiveObjectSave loaded = InteractiveObjectSave.CreateFromJson(save.ToJson());
			InteractiveObjectSave clone = save.Clone();
			InteractiveObjectSave set = (InteractiveObjectSave)Activator.CreateInstance(type);
			set.Set(save);
			foreach (InteractiveObjectSave copy in new[] { loaded, clone, set })
			{
				Assert.Equal(type, copy.GetType());
				Assert.Equal("object_1", copy.id);
				foreach (FieldInfo field in fields)
				{
					Assert.True(Equals(Sample(field.FieldType), field.GetValue(copy)), type.Name + "." + field.Name);
				}
			}
		}
	}
}
