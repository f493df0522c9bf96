/*
 * Builds a fresh copy of the shipped App_Data XML files in the data folder, then drives the data
 * classes the way an application would. It creates a category and a draft post, then fills, saves
 * and publishes the draft. It files and approves a comment, then prints each published entry with
 * its comment count. Every data class is built over the same context and XML helper, so they all
 * read and write the same files. The order matters: publishing needs the saved draft, and the
 * comment needs the FileID that Publish returns.
 */
using System;
using System.IO;
using System.Linq;
using LiteBlog.Common.Entities;
using LiteBlog.XmlLayer.Helpers;
using FrameworkContext = LiteBlog.XmlLayer.Framework.DataContext;

namespace LiteBlog.XmlLayer.Example
{
    /// <summary>
    /// Does what a caller of the library does, on a copy of the shipped data folder: files a post
    /// under a new category, takes a comment on it and prints the published listing.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            var shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data");
            // The copy goes where the data layer reads. Deleting it first makes each run start
            // from the shipped files, not from what an earlier run wrote.
            var folder = Path.GetFullPath(DataContext.DataPath);
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }

            foreach (var file in Directory.GetFiles(shipped, "*.xml", SearchOption.AllDirectories))
            {
                // Cutting the shipped prefix and its separator keeps the relative path, so
                // subfolders are rebuilt under folder.
                var copy = Path.Combine(folder, file.Substring(shipped.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }

            // The copy loop only makes folders that hold shipped XML files, so these content
            // folders are created here.
            Directory.CreateDirectory(Path.Combine(folder, "Pages"));
            Directory.CreateDirectory(Path.Combine(folder, "Posts"));

            var context = new FrameworkContext();
            var xml = new XmlHelper();
            new CategoryData(context, xml).Create(new Category { CatID = "news", Name = "News" });

            var posts = new PostData(context, xml, new DraftData(context, xml));
            // Create's result carries the new draft id, and loading by that id gives the draft the
            // cast expects.
            var draft = (DraftPost)posts.Load(posts.Create("Hello World").DraftID);
            draft.Author = "Admin";
            draft.Contents = "<p>The first post.</p>";
            // Get returns every stored category, so the post is filed under all of them, including
            // the new one.
            draft.Categories = new CategoryData(context, xml).Get();
            posts.Save(draft);
            // Publish returns the published post's FileID, which the comment below uses to name
            // its post.
            var fileId = new PostData(context, xml, new DraftData(context, xml)).Publish(draft);

            var comments = new CommentData(context, xml);
            var comment = new Comment { FileID = fileId, Name = "Reader", Ip = "127.0.0.1", Text = "Nice post!", Time = DateTime.Now };
            comments.Create(comment);
            // Approving copies the comment into the post's file, so the count printed below
            // includes it.
            comments.Approve(comment.ID);

            foreach (var post in new BlogData(context, xml).GetPublished())
            {
                Console.WriteLine(
                    "{0} | {1} | by {2} in {3} | {4} comment(s)",
                    post.FormattedTime,
                    post.Title,
                    post.Author,
                    string.Join(", ", post.Categories.Select(c => c.Name)),
                    posts.Load(post.FileID).Comments.Count);
            }
        }
    }
}
