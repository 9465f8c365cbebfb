/*
 * Downloads the photo metadata of a scene and then the photos of one room, handing results back
 * through callbacks. Initialize must run first: it starts a coroutine on the given MonoBehaviour
 * that fetches Base64 text, deserializes it into the DataNode tree in sceneMetadata and records
 * the room keys. SetRoom picks the room. RequestCurrentRoom and RequestIconPhotoNode queue one
 * download per PhotoNode child, and DownloadPhotos drains that shared queue, attaching each
 * texture as a sprite child. Request360Texture fetches a single panorama. All coroutines run on
 * currentPhotoMono, so switching it cancels the running ones first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using System.Linq;
using Walkthrough2D.AreaModule;

/// <summary>
/// Utility class that downloads the photos of a scene.
/// </summary>
public class ScenePhotoReader
{
    /// <summary>
    /// Core url where all files are located
    /// </summary>
    const string URL = "https://scribe.example/configs/";
    /// <summary>
    /// Every request path, metadata and photos alike, is built under this folder.
    /// </summary>
    const string scenePhotosFolder = URL + "ScenePhotos/";

    /// <summary>
    /// Holds either a 404 with a message naming what was missing and no photos, or a 200 with the
    /// downloaded nodes.
    /// </summary>
    public struct SceneRoomPhotoResult
    {
        public int resultCode;
        public string resultString;
        public PhotoNode[] photoNode;
    }

    /// <summary>
    /// No data found from the node
    /// </summary>
    public const int CODE404 = 404;
    const string CODE_404_MESSAGE = "Unable to find item: {0}";

    /// <summary>
    /// Returns queried node
    /// </summary>
    public const int CODE200 = 200;
    const string CODE_200_MESSAGE = "Successfull found items: {0}";

    /// <summary>
    /// Name of the loaded scene
    /// </summary>
    public string sceneName { get; private set; }

    /// <summary>
    /// Name of the loaded room
    /// </summary>
    public string roomName { get; private set; }

    /// <summary>
    /// All available rooms
    /// </summary>
    List<string> availableRooms;

    /// <summary>
    /// Checks if the current scene has downloaded the Scene Metadata
    /// </summary>
    public bool HasMetadata { get; private set; }

    /// <summary>
    /// The metadata of the scene
    /// </summary>
    DataNode sceneMetadata;

    /// <summary>
    /// Queue of photos to be downloaded
    /// </summary>
    Queue<PhotoDownloadableData> downloadables;

    struct PhotoDownloadableData
    {
        internal string dlPhotoPath;
        internal PhotoNode photoNode;
    }

    MonoBehaviour currentPhotoMono;
    MonoBehaviour defaultPhotoMono;

    /// <summary>
    /// Holds the last success built by CreateSuccessResult; DownloadPhotos sets it just before
    /// reading it back.
    /// </summary>
    SceneRoomPhotoResult? cachedSuccessResult;

    Coroutine downloadMetadataRoutine;
    Coroutine downloadPhotosRoutine;
    Coroutine downloadSinglePhotoRoutine;
    Coroutine progressRoutine;


    public ScenePhotoReader()
    {
        HasMetadata = false;
        downloadables = new Queue<PhotoDownloadableData>();
        availableRooms = new List<string>();
    }

    public void SetScene(string sceneName)
    {
        // Names are stored with all whitespace removed, and HasRoom and SetRoom strip their input
        // the same way, so 'Living Room' and 'LivingRoom' match the same room.
        this.sceneName = RemoveWhitespace(sceneName);
    }

    public bool HasRoom(string roomName)
    {
        roomName = RemoveWhitespace(roomName);
        if (availableRooms.Count > 0)
        {
            if (availableRooms.Contains(roomName))
                return true;
        }

        return false;
    }

    public void SetRoom(ArchRoom room)
    {
        SetRoom(room.roomName);
    }

    static string RemoveWhitespace(string str)
    {
        // A null separator array splits on whitespace characters, and RemoveEmptyEntries drops the
        // gaps, so joining the pieces removes all whitespace; for example, ' a b ' becomes 'ab'.
        return string.Join("", str.Split((string[])null, StringSplitOptions.RemoveEmptyEntries));
    }

    public void SetRoom(string roomName)
    {
        this.roomName = RemoveWhitespace(roomName);
    }

    /// <summary>
    /// Initializer for the photo reader.
    /// Request Resource (Scene Metadata) once per session.
    /// </summary>
    public void Initialize(MonoBehaviour monoHandler, Action<bool> initializeListener)
    {
        // Metadata is fetched only once; after it arrives, calls report true immediately without
        // touching the handlers.
        if (HasMetadata == false)
        {
            // Each call made before metadata arrives sets both the current handler and the default
            // that RevertToDefaultMonoHandler returns to.
            currentPhotoMono = defaultPhotoMono = monoHandler;
            if (downloadMetadataRoutine != null)
                currentPhotoMono.StopCoroutine(downloadMetadataRoutine);

            downloadMetadataRoutine = currentPhotoMono.StartCoroutine(RequestMetadata(initializeListener));
        }
        else
            initializeListener(true);
    }

    public void ChangeMonohandler(MonoBehaviour monobehavior)
    {
        // Routines must be stopped through the handler that started them, so cancelling happens
        // before the swap.
        CancelAllRequest();
        currentPhotoMono = monobehavior;
    }
    
    /// <summary>
    /// Reverts to the first assigned Monobehaviour Instance. (The first mono script that called the Initialize function.
    /// </summary>
    public void RevertToDefaultMonoHandler()
    {
        CancelAllRequest();
        currentPhotoMono = defaultPhotoMono;
    }

    /// <summary>
    /// Request the Metadata found from the specified architrave scene.
    /// </summary>
    IEnumerator RequestMetadata(Action<bool> initializedListener)
    {
        string dlUrl = scenePhotosFolder + "Architraves_scene";

        // The coroutine resumes once the request finishes, whether or not it succeeded; no error
        // field is checked here.
        var sceneWWW = new WWW(dlUrl);

        yield return sceneWWW;

        Debug.Log("Request Received!");

        bool hasValidMetadata = false;
        try
        {
            // Any failure in decoding, deserializing or reading the keys lands in the catch and
            // leaves HasMetadata false, so a later Initialize call tries again.
            MemoryStream stream = new MemoryStream(Convert.FromBase64String(sceneWWW.text));
            BinaryFormatter formatter = new BinaryFormatter { Binder = new MetadataBinder() };

            sceneMetadata = (DataNode)formatter.Deserialize(stream);

            availableRooms.AddRange(sceneMetadata.ChildrenKeys);

            Utils.Log("METADATA BYTE SIZE: " + sceneWWW.bytes.Length);

            HasMetadata = true;
            hasValidMetadata = true;
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }

        // The listener is always called, with false on any failure.
        initializedListener(hasValidMetadata);
    }

    /// <summary>
    /// Lets the formatter make only the types of the photo data; any other type in the data stops
    /// the read.
    /// </summary>
    sealed class MetadataBinder : SerializationBinder
    {
        static readonly Type[] allowed = { typeof(DataNode), typeof(PhotoNode), typeof(SpriteNode), typeof(PhotoNode.TYPE), typeof(List<DataNode>) };

        public override Type BindToType(string assemblyName, string typeName)
        {
            // Types are matched by full name only; the assembly name is not checked.
            Type type = Array.Find(allowed, t => t.FullName == typeName);
            if (type == null)
                throw new SerializationException("Not a type of the photo data: " + typeName);
            return type;
        }
    }

    /* PHOTO NODE RESULTS */

    static SceneRoomPhotoResult CreateError404(string content)
    {
        return new SceneRoomPhotoResult {photoNode = null, resultCode = CODE404, resultString = string.Format(CODE_404_MESSAGE, content)};
    }


    /// <summary>
    /// Cancel all request made by this Photo Reader.
    /// </summary>
    public void CancelAllRequest()
    {
        // Without a handler there is nothing to stop the coroutines through, so the call only
        // logs.
        if(currentPhotoMono == null)
        {
            Utils.LogError("Cannot Cancel Request with no Monobehavior attached");
            return;
        }

        if (downloadMetadataRoutine != null)
            currentPhotoMono.StopCoroutine(downloadMetadataRoutine);

        if (downloadPhotosRoutine != null)
            currentPhotoMono.StopCoroutine(downloadPhotosRoutine);

        if (downloadSinglePhotoRoutine != null)
            currentPhotoMono.StopCoroutine(downloadSinglePhotoRoutine);
        if (progressRoutine != null)
            currentPhotoMono.StopCoroutine(progressRoutine);
    }

    /// <summary>
    /// Returns true with a 404 result when metadata is missing, with the message naming the scene,
    /// or when the current room has no DataNode child, with the message naming the room.
    /// </summary>
    bool IsMetadataInvalidForRequest(out SceneRoomPhotoResult? roomResult)
    {
        if (!HasMetadata)
        {
            roomResult = CreateError404(sceneName);
            return true;
        }

        if (!sceneMetadata.HasChild<DataNode>(roomName))
        {
            roomResult = CreateError404(roomName);
            return true;
        }

        roomResult = null;
        return false;
    }

    public void Request360Texture(PhotoNode photoNode, Action<bool, Texture2D> listener, Action<float> progressListener = null)
    {
        // Only 360 photos are fetched here; any other type reports failure at once.
        if (photoNode.PhotoType != PhotoNode.TYPE.JPG_360)
        {
            listener(false, null);
            return;
        }

        SceneRoomPhotoResult? roomResult = null;
        if (IsMetadataInvalidForRequest(out roomResult))
        {
            listener(false, null);
            return;
        }

        if (!sceneMetadata.FindChild<DataNode>(roomName).HasChild<DataNode>(photoNode.key))
        {
            listener(false, null);
            return;
        }
        
        string dlPhotoPath = scenePhotosFolder + "Architraves/" + roomName + "/" + photoNode.key + ".JPG";

        // Only one single-photo download and one progress poll run at a time; starting a new one
        // stops the previous pair, whose listener is then never called.
        if (downloadSinglePhotoRoutine != null)
            currentPhotoMono.StopCoroutine(downloadSinglePhotoRoutine);
        if (progressRoutine != null)
            currentPhotoMono.StopCoroutine(progressRoutine);

        var www = new WWW(dlPhotoPath);
        downloadSinglePhotoRoutine = currentPhotoMono.StartCoroutine(DownloadSinglePhoto(www, listener));
        if (progressListener != null)
            progressRoutine = currentPhotoMono.StartCoroutine(WWWProgressRoutine(www, progressListener));
    }

    IEnumerator WWWProgressRoutine(WWW dlPhoto, Action<float> listener)
    {
        var wait = new WaitForSeconds(0.1f);
        // Polls every 0.1 s and stops as soon as the request is done, so the last reported value
        // can be below 1.
        while (!dlPhoto.isDone)
        {
            listener(dlPhoto.progress);
            yield return wait;
        }
    }

    IEnumerator DownloadSinglePhoto(WWW dlPhoto, Action<bool, Texture2D> listener)
    {
        yield return dlPhoto;

        var texture = dlPhoto.texture;
        if (texture != null)
        {
            listener(true, texture);
        }
        else listener(false, null);
    }

    /// <summary>
    /// Make a request to download the resources of the current room.
    /// </summary>
    public void RequestCurrentRoom(Action<SceneRoomPhotoResult> listener)
    {
        SceneRoomPhotoResult? roomResult = null;
        if (IsMetadataInvalidForRequest(out roomResult))
        {
            listener((SceneRoomPhotoResult)roomResult);
            return;
        }

        DataNode roomNode = sceneMetadata.FindChild<DataNode>(roomName);

        string[] data = roomNode.ChildrenKeys;

        // The queue is shared with RequestIconPhotoNode and DownloadPhotos; clearing it drops
        // anything left over from an earlier request.
        downloadables.Clear();

        for (int i = 0; i < data.Length; i++)
        {
            PhotoNode photoNode = roomNode.FindChild<PhotoNode>(data[i]);
            if (photoNode != null)
            {
                Debug.Log(data[i] + " as " + photoNode.PhotoType);
                // For example, key 'k1' of a 360 photo maps to 'k1.JPG', and any other type maps
                // to 'k1.jpg'.
                string fileExtension = (photoNode.PhotoType == PhotoNode.TYPE.JPG_360) ? ".JPG" : ".jpg";
                string dlPhotoPath = scenePhotosFolder + "Architraves/" + roomName + "/";

                dlPhotoPath += data[i] + fileExtension;

                PhotoDownloadableData dlData;
                dlData.dlPhotoPath = dlPhotoPath;
                dlData.photoNode = photoNode;

                downloadables.Enqueue(dlData);
            }
            else
            {
                // A single child that is not a PhotoNode aborts the whole request before any
                // download starts.
                listener(CreateError404(data[i] + " not PhotoNode"));
                return;
            }
        }

        if (downloadPhotosRoutine != null)
            currentPhotoMono.StopCoroutine(downloadPhotosRoutine);

        // Restarting stops a running download loop, and since the queue was already replaced, that
        // loop's listener never hears back.
        downloadPhotosRoutine = currentPhotoMono.StartCoroutine(DownloadPhotos(listener));
    }

    IEnumerator DownloadPhotos(Action<SceneRoomPhotoResult> resultListener)
    {
        bool hasError = false;
        List<PhotoNode> completedDownloads = new List<PhotoNode>();
        while (downloadables.Count > 0)
        {
            var dlData = downloadables.Dequeue();

            string path = dlData.dlPhotoPath;
            var photoNode = dlData.photoNode;

            Utils.Log("Start Download" + path);
            WWW dlPhoto = new WWW(path);
            yield return dlPhoto;

            var texture = dlPhoto.texture;
            dlPhoto.Dispose();
            if (texture != null)
            {
                // A pivot of 0.5, 0.5 centres the sprite, which spans the full texture.
                Sprite photoSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f);

                var spriteNode = SpriteNode.CreateSpriteNode("sprite", photoSprite);                

                // For RequestCurrentRoom these are the metadata's own nodes, so the sprite joins
                // the shared tree; RequestIconPhotoNode passes fresh copies instead.
                photoNode.AddChild(spriteNode);

                completedDownloads.Add(photoNode);

                string dlInfo = string.Format(" NAME: {0} W:{1} H:{2}", texture.name, texture.width, texture.height);
                Utils.Log("Success Download Photo at: " + path + dlInfo);
            }
            else
            {
                // The first failed download ends the loop: the queue is cleared and only the 404
                // is reported, not the photos already loaded.
                hasError = true;
                downloadables.Clear();

                resultListener(CreateError404(path));
                break;
            }
        }

        if (!hasError)
        {
            // Reached only when every queued photo arrived; a room with no children gives a 200
            // with an empty array.
            CreateSuccessResult(completedDownloads.ToArray());
            resultListener((SceneRoomPhotoResult)cachedSuccessResult);
        }
    }

    /// <summary>
    /// Requests the photos
    /// </summary>
    public void RequestIconPhotoNode(Action<SceneRoomPhotoResult> listener)
    {
        SceneRoomPhotoResult? roomResult = null;
        if (IsMetadataInvalidForRequest(out roomResult))
        {
            listener((SceneRoomPhotoResult)roomResult);
            return;
        }

        DataNode roomNode = sceneMetadata.FindChild<DataNode>(roomName);

        string[] data = roomNode.ChildrenKeys;

        downloadables.Clear();

        for (int i = 0; i < data.Length; i++)
        {
            PhotoNode photoNode = roomNode.FindChild<PhotoNode>(data[i]);
            if (photoNode != null)
            {
                Debug.Log(data[i] + " as " + photoNode.PhotoType);
                //Using .jpg instead of .JPG
                string dlPhotoPath = scenePhotosFolder + "Architraves/" + roomName + "/";

                string iconSuffix = "";
                // For example, a 360 photo with key 'k1' uses 'k1_icon360.jpg', while other photos
                // use 'k1.jpg'.
                if (photoNode.PhotoType == PhotoNode.TYPE.JPG_360)
                    iconSuffix += "_icon360";

                dlPhotoPath += data[i] + iconSuffix + ".jpg";

                PhotoDownloadableData dlData;
                dlData.dlPhotoPath = dlPhotoPath;
                // A new node with the same key and type is queued, so icon sprites go onto copies
                // and the metadata's nodes gain no children.
                dlData.photoNode = PhotoNode.CreatePhotoNode(photoNode.key, photoNode.PhotoType);

                downloadables.Enqueue(dlData);
            }
            else
            {
                listener(CreateError404(data[i] + " not PhotoNode"));
                return;
            }
        }

        if (downloadPhotosRoutine != null)
            currentPhotoMono.StopCoroutine(downloadPhotosRoutine);

        downloadPhotosRoutine = currentPhotoMono.StartCoroutine(DownloadPhotos(listener));
    }

    void CreateSuccessResult(PhotoNode[] photoResults)
    {
        var successNode = new SceneRoomPhotoResult();
        {
            successNode.photoNode = photoResults;
            successNode.resultString =  "success";
            successNode.resultCode =  CODE200;
        }

        cachedSuccessResult = successNode;
    }
}
