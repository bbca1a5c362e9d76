/*
 * Wraps file checks and BinaryFormatter serialization of objects to files, or from files and byte
 * arrays. Each stream is closed in a finally block whether or not the formatter throws.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class FileManager
{
	public static bool Exists(string filePath)
	{
		return File.Exists(filePath);
	}

	public static void Delete(string filePath)
	{
		File.Delete(filePath);
	}

	public static void Serialize<T>(T obj, string filePath)
	{
		// FileMode.Create overwrites an existing file, truncating it before writing.
		FileStream fileStream = new FileStream(filePath, FileMode.Create);
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		try
		{
			binaryFormatter.Serialize(fileStream, obj);
		}
		catch (SerializationException)
		{
			// Rethrows unchanged, keeping the original stack trace, while the finally block still
			// closes the stream.
			throw;
		}
		finally
		{
			fileStream.Close();
		}
	}

	public static T Deserialize<T>(string filePath)
	{
		FileStream fileStream = new FileStream(filePath, FileMode.Open);
		T result;
		try
		{
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			// The cast throws InvalidCastException if the stored object graph is not a T.
			result = (T)binaryFormatter.Deserialize(fileStream);
		}
		catch (SerializationException)
		{
			throw;
		}
		finally
		{
			fileStream.Close();
		}
		return result;
	}

	public static T Deserialize<T>(byte[] bites)
	{
		MemoryStream memoryStream = new MemoryStream(bites);
		T result;
		try
		{
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			result = (T)binaryFormatter.Deserialize(memoryStream);
		}
		catch (SerializationException)
		{
			throw;
		}
		finally
		{
			memoryStream.Close();
		}
		return result;
	}
}
