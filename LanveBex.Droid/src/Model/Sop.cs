/*
 * Holds the download state of one image fetched from a URL and, once a download ends, tells the
 * owning ImageActivity which image number finished. DownloadImage reads the whole response
 * synchronously, checking CancelDownload between chunks, then updates the flags and posts
 * CompletedLoading to the UI thread. ClearImages resets the flags so the image can be fetched
 * again.
 */
using System;
using System.IO;
using System.Net;

namespace LanveBex.Droid.Model
{
	public class Sop
	{
		#region Private Members

		private Guid _GUID;
		private string _sopInstanceUid = String.Empty;
		private int _instanceNumber;
		private int _frames;
		/// <summary>
		/// Defaults are frame 1 and image -1 until the four-argument constructor sets them.
		/// </summary>
		private int _frameNo = 1;
		private int _imageNo = -1;
		private byte[] _image;
		private bool _imageDownloaded;
		private bool _downloadingImage;
		private ImageActivity _imageViewController;
		private bool _cancelDownload;
		private bool _queuedForDownloading;
		private bool _forced;

		#endregion

		#region Public Properties

		public Guid GUID
		{
			get { return _GUID; }
			set { _GUID = value; }
		}

		public string SopInstanceUid
		{
			get { return _sopInstanceUid; }
			set { _sopInstanceUid = value; }
		}

		public int InstanceNumber
		{
			get { return _instanceNumber; }
			set { _instanceNumber = value; }
		}

		public int Frames
		{
			get { return _frames; }
			set { _frames = value; }
		}

		public int FrameNo
		{
			get { return _frameNo; }
			set { _frameNo = value; }
		}

		public int ImageNo
		{
			get { return _imageNo; }
			set { _imageNo = value; }
		}

		public byte[] Image
		{
			get { return _image; }
			set { _image = value; }
		}

		public bool ImageDownloaded
		{
			get { return _imageDownloaded; }
			set { _imageDownloaded = value; }
		}

		public bool DownloadingImage
		{
			get { return _downloadingImage; }
			set { _downloadingImage = value; }
		}

		public string Url
		{
			get { return _url; }
			set { _url = value; }
		}

		public bool CancelDownload
		{
			get { return _cancelDownload; }
			set { _cancelDownload = value; }
		}

		public bool QueuedForDownloading
		{
			get { return _queuedForDownloading; }
			set { _queuedForDownloading = value; }
		}

		public ImageActivity ImageViewController
		{
			get { return _imageViewController; }
			set { _imageViewController = value; }
		}

		public bool Forced
		{
			get { return _forced; }
			set { _forced = value; }
		}

		#endregion

		#region Constructors n Destructors

		public Sop()
		{
		}

		/// <summary>
		/// Chains to the URL constructor first, so _url is set before the frame, image number and
		/// controller.
		/// </summary>
		public Sop(string url, int imageNo, int frameNo, ImageActivity imageViewControl) : this(url)
		{
			_frameNo = frameNo;
			_imageNo = imageNo;
			_imageViewController = imageViewControl;
		}

		public Sop(string url)
		{
			_url = url;
		}

		#endregion

		private string _url = String.Empty;

		/// <summary>
		/// Clearing the bytes and flags lets a later DownloadImage run again. CancelDownload and
		/// QueuedForDownloading are not reset here.
		/// </summary>
		public void ClearImages()
		{
			if (_image != null)
				_image = null;

			_forced = false;
			_imageDownloaded = false;
			_downloadingImage = false;
		}

		public void DownloadImage()
		{
			try
			{
				// A call made while a download is running, or after one has finished, does nothing
				// and sends no callback.
				if (!_downloadingImage && !_imageDownloaded)
				{
					byte[] imageBytes = null;

					if (!_cancelDownload)
					{
						_downloadingImage = true;

						var readBuffer = new byte[4096];

						using (var networkResponse = WebRequest.Create(_url).GetResponse())
						using (var networkStream = networkResponse.GetResponseStream())
						using (var memoryStream = new MemoryStream())
						{
							int bytesRead;

							while (true)
							{
								// Cancellation is checked before each 4096-byte read, so a cancel
								// stops the transfer at the next chunk and discards what was read.
								if (_cancelDownload)
									break;

								bytesRead = networkStream.Read(readBuffer, 0, readBuffer.Length);

								memoryStream.Write(readBuffer, 0, bytesRead);

								// A read of 0 bytes marks the end of the stream; writing it first
								// adds nothing.
								if (bytesRead == 0)
									break;
							}

							if (!_cancelDownload)
								imageBytes = memoryStream.ToArray();
						}

						if (!_cancelDownload)
							_image = imageBytes;
					}

					_downloadingImage = false;
					_queuedForDownloading = false;

					// ImageDownloaded is true only if no cancel arrived during the transfer, which
					// means the bytes were kept.
					if (!_cancelDownload)
					{
						_imageDownloaded = true;
					}
					else
					{
						_imageDownloaded = false;
					}

					if (_imageViewController != null)
					{
						// RunOnUiThread moves the callback onto the UI thread, whatever thread ran
						// the download.
						_imageViewController.RunOnUiThread(() => _imageViewController.CompletedLoading(_imageNo, _forced));
					}
				}
			}
			catch (Exception)
			{
				// On an exception the callback still fires, with ImageDownloaded false, so the image
				// can be asked for again.
				_downloadingImage = false;
				_imageDownloaded = false;
				_queuedForDownloading = false;

				if (_imageViewController != null)
				{
					_imageViewController.RunOnUiThread(() => _imageViewController.CompletedLoading(_imageNo, _forced));
				}
			}
		}

	}
}
