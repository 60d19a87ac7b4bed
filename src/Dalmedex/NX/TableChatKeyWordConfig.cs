/*
 * Defines protobuf-serializable chat keyword data: a flat list of words, and a character tree
 * where each node holds one char, its depth and whether a word ends there. Insert walks or extends
 * the tree one character per level and reuses existing children, so words that share a prefix
 * share nodes. Both types keep a protobuf extension object for unknown fields.
 */
using System.Collections.Generic;
using System;
using ProtoBuf;
using UnityEngine;


namespace Dalmedex.NX
{
   [Serializable, ProtoContract(Name = "ChatKeyWordConfigVo")]
   public class ChatKeyWordConfigVo : IExtensible
   {
      private IExtension extensionObject;

      [ProtoMember(1, IsRequired = true, Name = "list", DataFormat = DataFormat.Default)]
      public List<string> list = new List<string>();   //敏感词列表

      IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      {
         return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
      }
   }

   [Serializable, ProtoContract(Name = "KeyWordTreeB")]
   public class KeyWordTreeB : IExtensible
   {
      private IExtension extensionObject;

      [ProtoMember(1, IsRequired = true, Name = "data", DataFormat = DataFormat.Default)]
      public List<KeyWordTreeB> data = new List<KeyWordTreeB>();

      [ProtoMember(2, IsRequired = true, Name = "depth", DataFormat = DataFormat.Default)]
      public byte depth;
      [ProtoMember(3, IsRequired = true, Name = "key", DataFormat = DataFormat.Default)]
      public char key;
      [ProtoMember(4, IsRequired = true, Name = "isEnd", DataFormat = DataFormat.Default)]
      public bool isEnd;
      public KeyWordTreeB NewNode(char key, KeyWordTreeB parent)
      {
         KeyWordTreeB node = new KeyWordTreeB();
         node.key = key;
         node.depth = (byte)(parent.depth + 1);
         node.isEnd = false;
         parent.data.Add(node);
         return node;
      }

      /// <summary>
      /// Linear scan of the parent's direct children; returns the first child with a matching char,
      /// or null.
      /// </summary>
      public KeyWordTreeB GetDataByKey(char key, KeyWordTreeB parent)
      {
         foreach (KeyWordTreeB v in parent.data)
         {
            if (key == v.key)
            {
               return v;
            }
         }
         return null;
      }

      /// <summary>
      /// 向结点插入一个字串，类型相同的，会共享相同的子节点和父节点
      /// </summary>
      /// <param name="word"></param>
      /// <param name="parent"></param>
      public void Insert(string word, KeyWordTreeB parent)
      {
         // The word must be non-empty; an empty string throws here.
         char key = word[0];

         KeyWordTreeB node = GetDataByKey(key, parent);
         if (node == null)
         {
            node = NewNode(key, parent);
         }

         // Setting isEnd without stopping the walk lets a word that is a prefix of another share
         // its nodes: inserting "ab" and then "abc" leaves b with isEnd true and c as its child.
         if (word.Length == 1)   //应对打击打=》精铁赤刚铠大大=》修改成结尾打
         {
            node.isEnd = true;
         }
         else
         {
            // Recurses with the rest of the word under the child; only the parent argument is
            // used, not the instance the method is called on.
            node.Insert(word.Substring(1), node);
         }
      }

      IExtension IExtensible.GetExtensionObject(bool createIfMissing)
      {
         return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
      }
   }
}
