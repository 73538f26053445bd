using System;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using TorbeRo.Base.Collections;
using TorbeRo.Base.Data;
using TorbeRo.Base.Exceptions;
using TorbeRo.Base.Properties;
using TorbeRo.Base;

namespace TorbeRo.Base.Data
{
    /// <summary>
    /// Represents an Amazon S3 <xref ref="uref_for_PrincipalType" scope="external"/>.
    /// This is a base class for all ACL principals of the S3 storage.
    /// </summary>
    [Serializable()]
    [Obfuscation(Exclude = true)]
    [XmlType("Principal")]
    public class ACLPrincipal
    {
        private string _id;
        private string _name;
        private bool _isGroup;
        private readonly string _description;
        private PrincipalType _principalType = PrincipalType.Unknown;

        /// <summary>
        /// Initializes a new instance of the ACLPrincipal class.
        /// </summary>
        public ACLPrincipal() { }

        /// <summary>
        /// Initializes a new instance of the ACLPrincipal class with unknown principal type.
        /// </summary>
        /// <param name="id">The principal ID.</param>
        /// <param name="name">The principal name.</param>
        /// <param name="isGroup">The value indicating if the principal is a group or a user.</param>
        public ACLPrincipal(string id, string name, bool isGroup)
            : this(id, name, isGroup, string.Empty, PrincipalType.Unknown) { }

        /// <summary>
        /// Initializes a new instance of the ACLPrincipal class.
        /// </summary>
        /// <param name="id">The principal ID.</param>
        /// <param name="name">The principal name.</param>
        /// <param name="isGroup">The value indicating if the principal is a group or a user.</param>
        /// <param name="type">The type of the principal.</param>
        public ACLPrincipal(string id, string name, bool isGroup, PrincipalType type)
            : this(id, name, isGroup, string.Empty, type) { }

        /// <summary>
        /// Initializes a new instance of the ACLPrincipal class with unknown principal type.
        /// </summary>
        /// <param name="id">The principal ID.</param>
        /// <param name="name">The principal name.</param>
        /// <param name="isGroup">The value indicating if the principal is a group or a user.</param>
        /// <param name="description">The principal description.</param>
        public ACLPrincipal(string id, string name, bool isGroup, string description)
            : this(id, name, isGroup, description, PrincipalType.Unknown) { }

        /// <summary>
        /// Initializes a new instance of the ACLPrincipal class.
        /// </summary>
        /// <param name="id">The principal ID.</param>
        /// <param name="name">The principal name.</param>
        /// <param name="isGroup">The value indicating if the principal is a group or a user.</param>
        /// <param name="description">The principal description.</param>
        /// <param name="type">The type of the principal.</param>
        public ACLPrincipal(string id, string name, bool isGroup, string description, PrincipalType type)
        {
            _id = id;
            _name = name;
            _isGroup = isGroup;
            _description = description;
            _principalType = type;
        }

        /// <summary>
        /// Overrides base method.
        /// </summary>
        public override string ToString()
        {
            return string.Format("ACLPrincipal({0},{1})", Name, ID);
        }

        /// <summary>
        /// Converts the principal to a group.
        /// </summary>
        public void ConvertToGroup()
        {
            _isGroup = true;
        }

        /// <summary>
        /// 	Gets or sets the principal ID.
        /// </summary>
        /// <value>
        /// The principal ID.
        /// </value>
        public virtual string ID
        {
            get
            {
                return _id;
            }
            // Setting ID also overwrites the name; Name has no setter, so this is how XML
            // deserialization restores it.
            set
            {
                _id = value;
                _name = value;
            }
        }

        /// <summary>
        /// 	Gets the principal name.
        /// </summary>
        /// <value>
        /// The principal name.
        /// </value>
        [System.Xml.Serialization.XmlIgnore]
        public virtual string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// 	Gets or sets the principal type.
        /// </summary>
        /// <value>
        ///     True if the principal is a group. False if the principal is a user.
        /// </value>
        public virtual bool IsGroup
        {
            get
            {
                return _isGroup;
            }
            set
            {
                _isGroup = value;
            }
        }

        /// <summary>
        /// Gets the principal description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        [System.Xml.Serialization.XmlIgnore]
        public string Description
        {
            get
            {
                return _description;
            }
        }

        /// <summary>
        /// Gets or sets the type of the principal.
        /// </summary>
        /// <value>The type of the principal.</value>
        public PrincipalType PrincipalType
        {
            get
            {
                return _principalType;
            }
            set
            {
                _principalType = value;
            }
        }

        /// <summary>
        /// Overrides base method.
        /// </summary>
        public override int GetHashCode()
        {
            // Hashes only the ID, or zero when it is null. Equals also checks type and IsGroup,
            // so equal objects still hash alike.
            return _id == null ? 0 : _id.GetHashCode();
        }

        /// <summary>
        /// Overrides the Equals method. Returns true if the specified object has
        /// the same ID, type and IsGroup property.
        /// <br></br>
        /// </summary>
        /// <returns>
        /// Returns true if the objects are equal; returns false otherwise.</returns>
        public override bool Equals(object obj)
        {
            ACLPrincipal pr = (obj as ACLPrincipal);

            // Exact runtime type must match, so a subclass never equals a base ACLPrincipal with
            // the same ID.
            return ((pr != null) &&
                    (pr.GetType().Equals(GetType())) &&
                    ((pr.IsGroup == IsGroup) &&
                    (pr.ID == ID)));
        }

        /// <summary>
        /// A static method that obtains an ACLPrincipal object from the passed XmlReader.
        /// </summary>
        /// <param name="reader"> An XmlReader object, that implements the XML stream.</param>
        /// <param name="elementName"> The element name.</param>
        /// <returns> An ACLPrincipal object.</returns>
        public static ACLPrincipal Parse(XmlReader reader, string elementName)
        {
            return Parse(reader, elementName, "");
        }

        /// <summary>
        /// A static method that obtains an ACLPrincipal object from the passed XmlReader.
        /// </summary>
        /// <param name="reader"> An XmlReader object, that implements the XML stream.</param>
        /// <param name="elementName"> The element name.</param>
        /// <param name="defaultName"> The ACLPrincipal name which will be used if it is missed from the XML stream.</param>
        /// <returns> An ACLPrincipal object.</returns>
        public static ACLPrincipal Parse(XmlReader reader, string elementName, string defaultName)
        {
            // The reader may sit on a Scope element, as in Google ACL XML, or before the
            // principal's child elements. Reading goes on until the end tag named elementName.
            bool fromUri = false;
            bool userByRmail = false;
            string id = null;
            string name = "";
            string emailAddress = null;
            string domainAddress = null;
            GroupKind type = GroupKind.NotSet;

            if ((reader.NodeType == XmlNodeType.Element) &&
                (reader.Name == @"Scope"))
            {
                {
                    // XML from Google
                    reader.MoveToAttribute(@"type");

                    // AllUsers and AllAuthenticatedUsers return at once without reading the child
                    // elements, so the reader stays on the Scope attribute.
                    if (reader.Value == @"AllUsers")
                        return new ACLPrincipal("http://acs.amazonaws.com/groups/global/AllUsers", Resources.strAllUsers,
                                                true, Resources.strAllUsersDescription, PrincipalType.AllUsers);

                    if (reader.Value == @"AllAuthenticatedUsers")
                        return
                            new ACLPrincipal("http://acs.amazonaws.com/groups/global/AuthenticatedUsers",
                                             Resources.strAuthenticatedUsers, true,
                                             Resources.strAuthenticatedUsersDescription,
                                             PrincipalType.AuthenticatedUsers);

                    if (reader.Value == @"GroupById")
                    {
                        fromUri = true;
                        type = GroupKind.GroupById;
                    }
                    else if (reader.Value == @"GroupByEmail")
                    {
                        fromUri = true;
                        type = GroupKind.GroupByEmail;
                    }
                    else if (reader.Value == @"GroupByDomain")
                    {
                        fromUri = true;
                        type = GroupKind.GroupByDomain;
                    }
                    else if (reader.Value == @"UserByEmail")
                    {
                        userByRmail = true;
                    }
                }
            }

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == @"ID")
                        id = CollectionHelper.ReadValue(reader);
                    else if (reader.Name == @"DisplayName")
                        name = CollectionHelper.ReadValue(reader);
                    else if (reader.Name == @"Name")
                        name = CollectionHelper.ReadValue(reader);
                    else if (reader.Name == @"EmailAddress")
                        emailAddress = CollectionHelper.ReadValue(reader);
                    else if (reader.Name == @"Domain")
                        domainAddress = CollectionHelper.ReadValue(reader);
                    else if (reader.Name == @"URI")
                    {
                        id = CollectionHelper.ReadValue(reader);
                        // The name becomes the last URI segment, and the principal counts as a
                        // group because fromUri is set.
                        var parts = id.Split('/');
                        name = parts[parts.Length - 1];
                        fromUri = true;
                    }
                }

                if ((reader.NodeType == XmlNodeType.EndElement) && (reader.Name == elementName))
                {
                    // A missing name falls back to the ID, and then to defaultName for plain
                    // principals.
                    if (string.IsNullOrEmpty(name))
                        name = id;

                    switch (type)
                    {
                        case GroupKind.GroupById:
                            return new BasicGroup(id, name);
                        case GroupKind.GroupByEmail:
                            return new SecurityGroupEntry(emailAddress, name);
                        case GroupKind.GroupByDomain:
                            return new SecurityGroup(domainAddress, name);
                        default:
                            return userByRmail ? new AmazonCustomerByEmail(emailAddress)
                                               : new ACLPrincipal(id, string.IsNullOrEmpty(name) ? defaultName : name,
                                                                  fromUri);
                    }
                }
            }

            // Reached only when the stream ends before the closing elementName tag.
            Exception ex = ClientLibException.Create(Resources.strFaildParseACLPrincipal);
            Logger2.Error(@"ParseACLPrincipal", ex);
            throw ex;
        }
    }

    /// <summary>
    /// Represents Amazon S3 AWS customer principal defined by email address.
    /// </summary>
    [Serializable()]
    [Obfuscation(Exclude = true)]
    [XmlType("PrincipalByEmail")]
    public class AmazonCustomerByEmail : ACLPrincipal
    {
        /// <summary>
        /// Identity rests only on the email address; the base ID and name stay null.
        /// </summary>
        private string _emailAddress;

        /// <summary>
        /// Initializes a new instance of the AmazonCustomerByEmail class.
        /// </summary>
        public AmazonCustomerByEmail()
            : base(null, null, false) {}

        /// <summary>
        /// Initializes a new instance of the AmazonCustomerByEmail class.
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        public AmazonCustomerByEmail(string emailAddress)
            : base(null, null, false)
        {
            _emailAddress = emailAddress;
        }

        /// <summary>
        /// Gets or sets the email address.
        /// </summary>
        /// <value>
        /// The email address.
        /// </value>
        public string EmailAddress
        {
            get
            {
                return _emailAddress;
            }
            set
            {
                _emailAddress = value;
            }
        }

        /// <summary>
        /// Gets the principal name.
        /// </summary>
        /// <value>The name.</value>
        [XmlIgnore]
        public override string Name
        {
            get
            {
                return EmailAddress;
            }
        }

        /// <summary>
        /// Overrides base method.
        /// </summary>
        public override string ToString()
        {
            return string.Format(@"{0}({1})", GetType().Name, EmailAddress);
        }

        /// <summary>
        /// Overridden base method.
        /// </summary>
        public override int GetHashCode()
        {
            return _emailAddress == null ? 0 : _emailAddress.GetHashCode();
        }

        /// <summary>
        /// Overridden base method.
        /// </summary>
        public override bool Equals(object obj)
        {
            AmazonCustomerByEmail cust = (obj as AmazonCustomerByEmail);

            // Unlike the base Equals, this accepts subclasses of this type and ignores IsGroup.
            return ((cust != null) &&
                    (cust.EmailAddress == EmailAddress)
                   );
        }
    }
}
