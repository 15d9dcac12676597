/*
 * Component holding a text asset and serialized id and text message records.
 */
using UnityEngine;


[System.Serializable]
public class Message
{    
    public int id;
	
    public string msg;
}


public class Messages : MonoBehaviour 
{
	public TextAsset messageFile;
	
    public Message[] messages;
}
