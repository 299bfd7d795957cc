using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh engine over a fresh data folder.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string DataDir;

	protected GameTest()
	{
		DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		Engine.Reset();
	}

	public virtual void Dispose()
	{
		Engine.Reset();
		Directory.Delete(DataDir, true);
	}

	protected static void Frames(int count, float seconds = 0.1f)
	{
		for (int i = 0; i < count; i++)
		{
			Engine.Step(seconds);
		}
	}

	protected static void Set(object target, string field, object value)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null)
			{
				f.SetValue(target, value);
				return;
			}
		}
		throw new MissingFieldException(target.GetType().Name, field);
	}
}
