/*
 * Writes and reads objects as binary-serialized files under a data directory. StoreData and
 * DeleteData take names relative to that directory, while Store and both Load overloads take full
 * paths. Storing uses the instance formatter and its binder. Every Load builds its own formatter,
 * so the CustomBinder property affects only writes.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;


using Dralavex.Pos.Application.Configurations;
using System.Windows.Forms;
using Dralavex.Pos.Application.Localization;



namespace Dralavex.Pos.Application.Persistence
{
	public class PersistenceManager
	{
        private string dataDirectory;
        private BinaryFormatter formatter;

        public string DataDirectory
        {
            get { return dataDirectory; }
        }

        public SerializationBinder CustomBinder
        {
            get { return formatter.Binder; }
            set { formatter.Binder = value; }
        }

        public PersistenceManager(string dataDirectory)
        {
            this.dataDirectory = dataDirectory;

            formatter = new BinaryFormatter();
        }

        public PersistenceManager(string dataDirectory, CustomBinder binder)
        {
            this.dataDirectory = dataDirectory;

            formatter = new BinaryFormatter();
            formatter.Binder = binder;
        }

        /// <summary>
        /// Returns full paths of matching files. A missing data directory is created on the spot
        /// and yields an empty array instead of an error.
        /// </summary>
        public string[] GetFiles(string pattern)
        {
            try
            {
                return Directory.GetFiles(dataDirectory, pattern);
            }
            catch (DirectoryNotFoundException)
            {
                Directory.CreateDirectory(dataDirectory);
                return new String[0];
            }
        }

        public void DeleteData(string file)
        {
            // Throws a message-less FileNotFoundException for an absent file, since File.Delete
            // alone would return silently.
            if (!File.Exists(dataDirectory + "//" + file))
            {
                throw new FileNotFoundException();
            }
            File.Delete(dataDirectory + "//" + file);
        }

        public void StoreData(string file, Object obj)
        {
            Store(this.dataDirectory + "//" + file, obj);
        }


		public void Store(string file, Object obj)
		{
			FileStream fos = null;
			try 
			{
                // Creates the parent folder first so that opening with FileMode.Create, which
                // creates or truncates the file, does not fail on a missing directory.
                System.IO.DirectoryInfo parent = System.IO.Directory.GetParent(file);
                if (!parent.Exists)
                {
                    parent.Create();
                }

				fos = new FileStream(file, FileMode.Create, FileAccess.Write);
                formatter.Serialize(fos, obj);
			} 
			finally 
			{
				if (fos != null) 
				{
					fos.Close();
				}
			}
		}

		/// <summary>
		/// Tries User400CustomTypeBinder first. A FileNotFoundException passes straight to the
		/// caller, while any other failure asks the user and, on Yes, retries with
		/// User320CustomTypeBinder. conversionSucceeded becomes true only after a successful retry;
		/// after No or a failed retry, null is returned.
		/// </summary>
		public Object Load(string file, out bool conversionSucceeded)
		{
            Object obj = null;
            conversionSucceeded = false;
            try
            {
                obj = Load(file, new Dralavex.Pos.Application.Configurations.User400CustomTypeBinder());
                return obj;
            }
            catch (FileNotFoundException e)
            {
                throw e;
            }
            catch (Exception)
            {
                
                string caption = Strings.STR_USER_CONVERTION_WARNING_CAPTION;
                if (System.Windows.Forms.MessageBox.Show(String.Format(Strings.STR_USER_CONVERTION_WARNING_TEXT, file), caption, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    try
                    {
                        obj = Load(file, new Dralavex.Pos.Application.Configurations.User320CustomTypeBinder());
                        // Casts the result to User to show its Name, so a retry yielding any other
                        // type throws and is reported as a failed conversion.
                        MessageBox.Show(String.Format("User '{0}' was succesfully converted.", ((Dralavex.Pos.Application.Configurations.User)obj).Name));
                        conversionSucceeded = true;
                        return obj;

                    }
                    catch (Exception f)
                    {
                        MessageBox.Show(string.Format("Conversion failed for file '{0}'", file), Strings.STR_ERROR);
                        Console.WriteLine("User Conversion Failed: " + f.ToString());
                    }
                }

            }
            return obj;
		}

        public Object Load(string file, SerializationBinder binder)
        {
            // A fresh formatter, so the binder set on the instance plays no part here, and a null
            // binder leaves default type resolution.
            BinaryFormatter formatter = new BinaryFormatter();
            if (File.Exists(file))
            {
                FileStream fis = null;
                try
                {
                    fis = new FileStream(file, FileMode.Open, FileAccess.Read);

                    if (binder != null)
                    {
                        formatter.Binder = binder;
                    }
                        
                    return formatter.Deserialize(fis);

                }
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    if (fis != null)
                    {
                        fis.Close();
                    }
                }

            }
            else
            {
                throw new FileNotFoundException("data file doesn't exist");
            }
        }

	}
}
